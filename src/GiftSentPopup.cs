/*
 * Shows the gift-sent popup with the caller's close callback, without first checking that the
 * prefab exists.
 */
using System;
using UnityEngine;

public class GiftSentPopup : IngamePopup {
	public static void ShowPopup(System.Action onClose = null) {
		GiftSentPopup popup = PrefabLibrary.GetPreloadedPopup(typeof (GiftSentPopup)) as GiftSentPopup;

		popup.onClose = onClose;
		popup.StartAnimation();
	}
}
