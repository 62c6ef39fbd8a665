/*
 * Shows the level-failed popup, sometimes after a fullscreen ad, and when no popup prefab exists
 * it runs the close callback or replays the level instead. ShowPopup picks the ad path.
 * RealShowPopup then sets up the preloaded instance in a fixed order: callback, lose condition,
 * closing the pause popup, then SetLevel, which runs Init, and finally the animation. Init
 * increments a per-level failure count in PlayerPrefs and binds both buttons to Cancel followed by
 * a scene change.
 */
using System;
using UnityEngine;

public class LoseLevelPopup : IngamePopup
{
	internal LevelConfigAbstract currentLevel;
	public UIButton PlayButton;
	public UIButton ToMapButton;
	public UIButton CrossToMapButton;
	public UI2DSprite unitTexture;
	public UILabel levelLabel;
	public UILabel levelLabelNumber;
	public UILabel failedMissionLabel;
	private LostCondition lostCondition;

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(LoseLevelPopup));
	}

	/// <summary>
	/// Every path ends in showing the popup, calling onClose or replaying, so the game never stalls
	/// after a loss.
	/// </summary>
	public static void ShowPopup(LostCondition lostCondition, Action onClose = null)
	{
		Debug.Log("Should be called only from LiveLostPopup:" + lostCondition);
        if (PopupExists())
        {
			if (ZenmerexHelper.ShowAdsNow())
			{
				// When ads are due, the check is deferred through UIUtils.SetTimeout with a delay
				// argument of 1 and the name LoseLevelShowFullscreenAd.
				UIUtils.SetTimeout(
					delegate {
						// The fullscreen ad applies only to players who are not authorized and are
						// due one, and in the editor the popup appears without it.
						if (!Auth.IsAuthorized() && ZenmerexHelper.NeedShowFullscreenAd())
						{
							if(Application.isEditor)
							{
								RealShowPopup(lostCondition, onClose);
							}
							else
							{
								// Show fullscreen before interactive ads	
								Action showPopupAndAd = (() => { 
									RealShowPopup (lostCondition, onClose);
								});
								// The popup is the ad's completion callback, so it appears only
								// after the ad finishes.
								ZenmerexHelper.ShowFullscreenAd(3f, showPopupAndAd);
							}
							
						}
						else
						{
							RealShowPopup(lostCondition, onClose);
						}
					}, 1, "LoseLevelShowFullscreenAd"
					);
			}
			else
			{
				RealShowPopup(lostCondition, onClose);
			}
		}
		else
		{
			// try to show ad
			Debug.Log("LoseLevelPopup - No exists. Condition: " + lostCondition);
			if(ZenmerexHelper.ShowAdsNow()) {
				UnityAdManager.ShowAdWhenReady(VideoAdsPlace.LoseLevelAuto, delegate(bool success) {
				});
			}

			// Show fullscreen before interactive ads
			if (!Auth.IsAuthorized() && ZenmerexHelper.NeedShowFullscreenAd())
			{
				// With no popup, onClose stands in for the popup's buttons, and with no onClose
				// the level is replayed.
				Action callback = (() => {
					if(onClose != null)
						onClose();
					else
					{
						//No action for losePopup
						Debug.LogError("No action for losePopup!");
						The.scenesLogic.Replay();
					}
				});
				ZenmerexHelper.ShowFullscreenAd(3f, callback);
			}
			else if(onClose != null)
				onClose();
			else
			{
				//No action for losePopup
				Debug.LogError("No action for losePopup!");
				The.scenesLogic.Replay();
			}
		}
	}

	private static void RealShowPopup(LostCondition lostCondition, Action onClose)
	{
		Debug.Log("LoseLevelPopup.ShowPopup:" + lostCondition);
		LoseLevelPopup currentPopup = PrefabLibrary.GetPreloadedPopup(typeof(LoseLevelPopup)) as LoseLevelPopup;
		currentPopup.onClose = onClose;
		// The lose condition must be set before SetLevel, because Init reads it to fill
		// failedMissionLabel.
		currentPopup.SetLoseCondition(lostCondition);
		currentPopup.CheckPausePopups();
		currentPopup.SetLevel(The.levelAbstract);
		currentPopup.StartAnimation();

		SpecialSaleManager.Trigger(SpecialSaleZone.LOSE);
		if (ZenmerexHelper.ShowAdsNow())
		{
			UnityAdManager.ShowAdWhenReady(VideoAdsPlace.LoseLevelAuto, delegate(bool success) {
			});
		}
	}

	private void CheckPausePopups()
	{
		// close pause popup if opened
		LevelPausePopup.CloseInstance();
	}

	/// <summary>
	/// Each call runs Init, so each call counts one more failure.
	/// </summary>
	public void SetLevel(LevelConfigAbstract levelConfig)
	{
		currentLevel = levelConfig;
		Init();
		if (unitTexture != null && currentLevel != null)
		{
			MonsterKind unitMonsterKind = Races.RaceMonster(currentLevel.GetRace());
			SetUnitTexture(unitTexture, unitMonsterKind);
		}
	}

	public void SetUnitTexture(UI2DSprite unitTexture, MonsterKind unitMonsterKind)
	{
		VersusImages.SetTexture(unitTexture, ref unitMonsterKind, VersusImageKind.Small);
		TweenPosition pos = unitTexture.GetComponent<TweenPosition>();
		if (pos != null)
		{
			pos.tweenFactor = 0;
			pos.PlayForward();
			pos.enabled = true;
		}
	}

	private void Init()
	{
		// count levels failed
		int levelIndex = The.levelAbstract.IndexTotal;
		// The key is built from the level index, so level 12 uses "level12failed". GetInt returns
		// 0 for a missing key, so the first failure stores 1.
		PlayerPrefs.SetInt("level" + levelIndex + "failed", PlayerPrefs.GetInt("level" + levelIndex + "failed") + 1);

		if (levelLabel != null)
		{
			// The localized format string receives the level index as its first argument.
			levelLabel.text = string.Format(Localization.Get("LevelFailed"), currentLevel.IndexTotal);
		}

		if (levelLabelNumber != null)
		{
			levelLabelNumber.text = currentLevel.IndexTotal.ToString();
		}
		
		if (failedMissionLabel != null)
		{
			failedMissionLabel.text = currentLevel.GetLostTargetText(lostCondition);
		}

		if (this.ToMapButton != null)
		{
			EventDelegate.Set(ToMapButton.onClick, QuitGame);
		}

        // EventDelegate.Set replaces earlier handlers, so reusing the preloaded popup does not
        // stack duplicate callbacks.
        EventDelegate.Set(PlayButton.onClick, Replay);
    }

	private void QuitGame()
	{
		Cancel();
		The.scenesLogic.QuitGame();
	}

	private void Replay()
	{
		Cancel();
		The.scenesLogic.Replay();
	}

	protected override void AfterStartAnimation()
	{

	}
	
	/// <summary>
	/// Call this before SetLevel, since Init uses the stored value.
	/// </summary>
	public void SetLoseCondition(LostCondition newlostCondition)
	{
		lostCondition = newlostCondition;
	}
}
