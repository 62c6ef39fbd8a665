/*
 * Pause popup shown during a level, with the short mission text and the image of the level race's
 * monster. ShowPopup records the popup in the static instance so CloseInstance can close it from
 * elsewhere. Going to the menu or restarting both close the popup, then report a manual loss,
 * passing QuitGame or Replay as what runs next.
 */
using System;
using UnityEngine;

public class LevelPausePopup : IngamePopup {
	public UILabel missionLabel;
	public UI2DSprite unitTexture;

	private LevelConfigAbstract currentLevel;
	public static LevelPausePopup instance;

	public static void ShowPopup(LevelConfigAbstract level, System.Action onClose = null) {
		if (!PrefabLibrary.PopupExists(typeof (LevelPausePopup))) {
			Debug.LogError("Level pause popup not found!");
			return;
		}

		LevelPausePopup popup = PrefabLibrary.GetPreloadedPopup(typeof (LevelPausePopup)) as LevelPausePopup;
		instance = popup;
		popup.onClose = onClose;
		popup.SetLevel(level);

		popup.StartAnimation();
	}

	void SetLevel(LevelConfigAbstract level) {
		currentLevel = level;
		// The level is dereferenced here before the null check below, so it must not be null.
		missionLabel.text = level.GetShortTargetText();
		if (unitTexture != null && currentLevel != null) {
			MonsterKind unitMonsterKind = Races.RaceMonster(currentLevel.GetRace());
			SetUnitTexture(unitTexture, unitMonsterKind);
		}
	}

	public void SetUnitTexture(UI2DSprite unitTexture, MonsterKind unitMonsterKind) {
		VersusImages.SetTexture(unitTexture, ref unitMonsterKind, VersusImageKind.Small);

		TweenPosition itemPosition = unitTexture.GetComponent<TweenPosition>();
		if (itemPosition != null) {
			// Rewinds the tween to its start, so the slide-in plays each time the popup opens.
			itemPosition.tweenFactor = 0f;
			itemPosition.PlayForward();
			itemPosition.enabled = true;
		}
	}

	public void ToMenu() {
		Close();
		// Every branch reports a manual loss with QuitGame as the continuation.
		if (LiveLostPopup.PopupExists()) {
			if (currentLevel != null) {
				The.gameLogicAbstract.Lose(LostCondition.ManualLost, The.scenesLogic.QuitGame);
			} else {
				The.gameLogicAbstract.Lose(LostCondition.ManualLost, The.scenesLogic.QuitGame);
			}
		} else {
			The.gameLogicAbstract.Lose(LostCondition.ManualLost, The.scenesLogic.QuitGame);
		}
	}

	public void RestartLevel() {
		Close();
		The.gameLogicAbstract.Lose(LostCondition.ManualLost, The.scenesLogic.Replay);
	}

	/// <summary>
	/// Does nothing if the popup was never shown.
	/// </summary>
	public static void CloseInstance() {
		if (instance != null) {
			instance.Close();
		}
	}
}
