using UnityEngine;

public class SocialNetworkIcon : MonoBehaviour
{
	private UISprite uISprite;

	private void Awake()
	{
		uISprite = GetComponent<UISprite>();
		UpdateIcon();
	}

	private void UpdateIcon()
	{
		var name = Share.GetPartnerShareIcon();
		if (name != string.Empty)
		{
			SdUtils.SetSpriteName(uISprite.transform, name);
		}
		else
		{
			NGUITools.SetActiveSelf(uISprite.gameObject, false);
		}
	}

	private void OnEnable()
	{
		UpdateIcon();
	}
}
