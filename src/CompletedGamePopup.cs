/*
 * Shows the game-completed message, with the player's total stars formatted into the localized
 * text. When no such popup prefab exists, it falls back to a plain confirm popup with the same
 * text and close action.
 */
using System;

public class CompletedGamePopup : IngamePopup
{
	public UILabel Header;
	public UILabel Text;

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(CompletedGamePopup));
	}

	public static void ShowPopup(Action onClose = null)
	{
		string text = string.Format(Localization.Get("CompletedGameDescr"), ProgressLogic.GetTotalStars());
		if (!PopupExists())
		{
			ConfirmPopup.ShowPopup(text, onClose);
			return;
		}
		CompletedGamePopup popup = PrefabLibrary.GetPreloadedPopup(typeof(CompletedGamePopup)) as CompletedGamePopup;
		popup.onClose = onClose;
		if (popup.Header != null)
		{
			popup.Header.text = Localization.Get("CompletedGameHeader");
		}
		popup.Text.text = text;
		popup.StartAnimation();
	}
}
