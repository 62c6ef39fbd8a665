/*
 * On Awake and OnEnable, sets the UISprite on this object to the partner's share icon, or hides
 * the sprite when the icon name is empty.
 */
using UnityEngine;

public class SocialNetworkIcon : MonoBehaviour
{
	private UISprite sprite;

	private void Awake()
	{
		sprite = GetComponent<UISprite>();
		UpdateIcon();
	}

	private void UpdateIcon()
	{
		var iconName = Share.GetPartnerShareIcon();
		if (iconName != string.Empty)
		{
			SdUtils.SetSpriteName(sprite.transform, iconName);
		}
		else
		{
			NGUITools.SetActiveSelf(sprite.gameObject, false);
		}
	}

	private void OnEnable()
	{
		UpdateIcon();
	}
}
