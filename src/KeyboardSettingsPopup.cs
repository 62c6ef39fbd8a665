/*
 * Opens the keyboard settings popup when its prefab exists and logs an error otherwise; there is
 * no callback or setup.
 */
using UnityEngine;

public class KeyboardSettingsPopup : IngamePopup {
	public static bool PopupExists() {
		return PrefabLibrary.PopupExists(typeof (KeyboardSettingsPopup));
	}

	public static void ShowPopup() {
		if (PopupExists()) {
			KeyboardSettingsPopup popup = PrefabLibrary.GetPreloadedPopup(typeof (KeyboardSettingsPopup)) as KeyboardSettingsPopup;
			popup.StartAnimation();
		} else {
			Debug.LogError("KeyboardSettingsPopup not found!");
		}
	}
}
