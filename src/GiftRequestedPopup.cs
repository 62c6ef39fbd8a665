/*
 * Shows the gift-requested popup with the caller's close callback. It does not check PopupExists
 * first, and the "as" cast yields null if the preloaded popup is not of this type.
 */
using System;
using UnityEngine;

public class GiftRequestedPopup : IngamePopup {
	public static UILabel header;
	public static UILabel description;

	public static void ShowPopup(System.Action onClose = null) {
		GiftRequestedPopup popup = PrefabLibrary.GetPreloadedPopup(typeof (GiftRequestedPopup)) as GiftRequestedPopup;

		popup.onClose = onClose;
		popup.StartAnimation();
	}
}
