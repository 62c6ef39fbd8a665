/*
 * Shows one share button that matches the user's partner network. SyncShareButton stores the
 * callback, binds it to every assigned button, hides the partner buttons and shows the generic
 * one. When Share.CanShare allows sharing, the partner button found through Auth is shown and the
 * generic one is hidden, provided that partner button is assigned; otherwise the generic one
 * stays. When sharing is not allowed, every button ends hidden. Generate attaches the component
 * from code.
 */
using UnityEngine;

public class ShareButtons : MonoBehaviour
{
	public UIButton ShareButton;
	public UIButton ShareButtonFb;
	public UIButton ShareButtonOk;
	public UIButton ShareButtonGoogle;
	public UIButton ShareButtonVK;
	public UIButton ShareButtonKakao;

	/// <summary>
	/// Set by SyncShareButton and by Generate.
	/// </summary>
	internal EventDelegate.Callback ShareAction;

	internal void SyncShareButton(EventDelegate.Callback shareFunction)
	{
		ShareAction = shareFunction;

		if (ShareButtonFb != null)
		{
			NGUITools.SetActive(ShareButtonFb.gameObject, false);
			EventDelegate.Set(ShareButtonFb.onClick, shareFunction);
		}

		if (ShareButtonOk != null)
		{
			NGUITools.SetActive(ShareButtonOk.gameObject, false);
			EventDelegate.Set(ShareButtonOk.onClick, shareFunction);
		}

		if (ShareButtonGoogle != null)
		{
			NGUITools.SetActive(ShareButtonGoogle.gameObject, false);
			EventDelegate.Set(ShareButtonGoogle.onClick, shareFunction);
		}

		if (ShareButtonVK != null)
		{
			NGUITools.SetActive(ShareButtonVK.gameObject, false);
			EventDelegate.Set(ShareButtonVK.onClick, shareFunction);
		}

		if (ShareButtonKakao != null)
		{
			NGUITools.SetActive(ShareButtonKakao.gameObject, false);
			EventDelegate.Set(ShareButtonKakao.onClick, shareFunction);
		}

		if (ShareButton != null)
		{
			NGUITools.SetActive(ShareButton.gameObject, true);
			EventDelegate.Set(ShareButton.onClick, shareFunction);
		}

		if (Share.CanShare())
		{
			var partner = Auth.GetCurrentPartnerKind();
			// Unknown partners fall back to the Facebook button, like Facebook itself.
			switch (partner)
			{
				case PartnerKind.Vk:
					EnableShareButton(ShareButtonVK);
					break;
				case PartnerKind.OkAndroid:
				case PartnerKind.Ok:
					EnableShareButton(ShareButtonOk);
					break;
				case PartnerKind.GooglePlus:
					EnableShareButton(ShareButtonGoogle);
					break;
				case PartnerKind.KakaoUnauthorized:
				case PartnerKind.Kakao:
					EnableShareButton(ShareButtonKakao);
					break;
				case PartnerKind.Facebook:
					EnableShareButton(ShareButtonFb);
					break;
				default:
					EnableShareButton(ShareButtonFb);
					break;
			}
		}
		else
		{
			DisableMainShareButton();
		}
	}

	void EnableShareButton(UIButton shareButton)
	{
		// An unassigned partner button leaves the generic button visible, so some button is still
		// offered.
		if (shareButton != null)
		{
			NGUITools.SetActive(shareButton.gameObject, true);
			DisableMainShareButton();
		}
	}

	void DisableMainShareButton()
	{
		if (ShareButton != null)
			NGUITools.SetActive(ShareButton.gameObject, false);
	}

	/// <summary>
	/// Leaves the VK and Kakao buttons unassigned and binds nothing; SyncShareButton must still be
	/// called to wire and show the buttons.
	/// </summary>
	public static ShareButtons Generate(GameObject go, UIButton shareButton, EventDelegate.Callback shareAction, UIButton shareButtonFb,
										UIButton shareButtonOk, UIButton shareButtonGoogle)
	{
		Debug.LogError("No share button present!!");

		var shareButtons = go.AddComponent<ShareButtons>();
		shareButtons.ShareButton = shareButton;
		shareButtons.ShareAction = shareAction;

		shareButtons.ShareButtonFb = shareButtonFb;
		shareButtons.ShareButtonOk = shareButtonOk;
		shareButtons.ShareButtonGoogle = shareButtonGoogle;

		return shareButtons;
	}
}
