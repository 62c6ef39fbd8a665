/*
 * Shows the popup after a level is won. Without a prefab, ShowPopup goes straight to the next
 * level. Otherwise it fills the preloaded popup with the level number, stars, button actions and
 * sharing, then starts its animation. The stars widget animates in AfterStartAnimation.
 */
using UnityEngine;

public class WinLevelPopup : IngamePopup
{
	public UILabel levelLabel;
	public UILabel levelLabelNumber;
	public StarsWidget starsWidget;
	public UIButton NextButton;
	public UIButton ReplayButton;
	public UIButton ToMapButton;
	public ShareButtons shareButtons;

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(WinLevelPopup));
	}

	public static void ShowPopup()
	{
		if (!PopupExists())
		{
			The.scenesLogic.NextLevel();
			return;
		}
		WinLevelPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(WinLevelPopup)) as WinLevelPopup;
		popup.SetLevel(The.levelAbstract);
		popup.StartAnimation();
	}

	private void SetLevel(LevelConfigAbstract level)
	{
		if (levelLabel != null)
		{
			levelLabel.text = string.Format(Localization.Get("LevelCompleted"), level.IndexTotal);
		}
		if (levelLabelNumber != null)
		{
			levelLabelNumber.text = level.IndexTotal.ToString();
		}
		if (starsWidget != null)
		{
			starsWidget.SetLevelConfig(level, (int)The.gameLogicAbstract.score, true);
		}
		// Closing the popup without a button leads to QuitGame, the same as the map button.
		onClose = The.scenesLogic.QuitGame;
		SetButton(NextButton, The.scenesLogic.NextLevel);
		SetButton(ReplayButton, The.scenesLogic.Replay);
		SetButton(ToMapButton, The.scenesLogic.QuitGame);
		// Stars are worked out once here and captured, so the share button later shares this
		// result.
		int stars = ProgressLogic.GetStars(level, (int)The.gameLogicAbstract.score);
		if (shareButtons != null)
		{
			shareButtons.SyncShareButton(() => Share.ShareWin(stars, DifficultyLevel.None, false));
		}
		// With auto sharing on, the win is shared at once, passing true where the share button
		// passes false.
		if (Share.AutoShare())
		{
			Share.ShareWin(stars, DifficultyLevel.None, true);
		}
	}

	/// <summary>
	/// Rebinds a button on the reused popup. EventDelegate.Set replaces its earlier handlers. Each
	/// click runs Cancel before the action, and a missing button is skipped.
	/// </summary>
	private void SetButton(UIButton button, System.Action action)
	{
		if (button != null)
		{
			EventDelegate.Set(button.onClick, () =>
			{
				Cancel();
				action();
			});
		}
	}

	protected override void AfterStartAnimation()
	{
		if (starsWidget != null)
		{
			starsWidget.StartAnimation();
		}
	}
}
