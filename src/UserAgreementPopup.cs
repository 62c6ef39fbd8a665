/*
 * Asks the player once to accept the user agreement and stores the acceptance in Prefs. Once it is
 * accepted, or when no prefab exists, the callback runs straight away. Closing the popup through
 * onClose quits the application.
 */
using System;
using UnityEngine;

public class UserAgreementPopup : IngamePopup
{
	public UILabel Text;
	public UIButton AcceptButton;

	private Action onAccept;

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(UserAgreementPopup));
	}

	public static void ShowPopup(Action onAccept)
	{
		if (!PopupExists() || Prefs.GetInt(PrefsKind.userAgreementAccepted, 0) == 1)
		{
			if (onAccept != null)
			{
				onAccept();
			}
			return;
		}
		UserAgreementPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(UserAgreementPopup)) as UserAgreementPopup;
		popup.onAccept = onAccept;
		popup.onClose = Application.Quit;
		if (popup.Text != null)
		{
			popup.Text.text = Localization.Get("UserAgreementText");
		}
		EventDelegate.Set(popup.AcceptButton.onClick, popup.Accept);
		popup.StartAnimation();
	}

	private void Accept()
	{
		Prefs.SetInt(PrefsKind.userAgreementAccepted, 1);
		Prefs.Save();
		Cancel();
		if (onAccept != null)
		{
			onAccept();
		}
	}
}
