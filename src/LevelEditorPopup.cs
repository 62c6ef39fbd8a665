/*
 * Entry popup for level editing. ShowPopup opens it when the prefab exists, and its three public
 * handlers forward to The.scenesLogic to open the editor or load an unchecked or checked level.
 */
using UnityEngine;

public class LevelEditorPopup : IngamePopup {
	public static bool PopupExists() {
		return PrefabLibrary.PopupExists(typeof (LevelEditorPopup));
	}

	public static void ShowPopup() {
		if (PopupExists()) {
			LevelEditorPopup popup = PrefabLibrary.GetPreloadedPopup(typeof (LevelEditorPopup)) as LevelEditorPopup;
			popup.StartAnimation();
		} else {
			Debug.LogError("Level Editor Popup not found!");
		}
	}

	public void LoadEditorButton() {
		The.scenesLogic.LoadEditorButton();
	}

	public void LoadUnCheckedLevelButton() {
		The.scenesLogic.LoadUnCheckedLevelButton();
	}

	public void LoadCheckedLevelButton() {
		The.scenesLogic.LoadCheckedLevelButton();
	}
}
