/*
 * Checks whether a popup has an auto-focus target, or any button besides its two close controls.
 */
using UnityEngine;

public static class PopupManager
{
	public static bool HasPopupAutoFocus(IngamePopup popup)
	{
		return popup.AutoFocusButton != null;
	}

	public static bool HasPopupAutoFocusOtherButtons(IngamePopup popup)
	{
		// Inactive children are included, so hidden buttons count too.
		foreach (UIButton button in popup.GetComponentsInChildren<UIButton>(true))
		{
			if (button != popup.CloseButton && button != popup.CloseCross)
			{
				return true;
			}
		}
		return false;
	}
}
