/*
 * Static game-wide helpers for notification settings, the chain of bonus and gift popups, win
 * share data, developer key cheats, a counted pause, booster inventory and dynamic-difficulty
 * limits. Booster counts are split between the saved counts in The.progress.Boosters and the
 * in-memory TempBoosters table. Reads add the two together, and removals drain the temporary part
 * first. Pause and Unpause share pauseCount so nested callers balance each other, and ResetPause
 * forces it back to zero. ShowGiftsAndBonusesPopup passes itself as the close callback of each
 * popup it opens, so closing one popup shows the next pending item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Logic;
using UnityEngine;
using Assets.Scripts.Logic.Purchasing;

public static class GlobalLogic
{
	// do not show gift request popup until user sees main menu
	internal static bool shownMassGiftRequest = true;

	private static bool isPaused = false;
	/// <summary>
	/// Number of Pause calls not yet matched by Unpause; isPaused follows it, and ResetPause zeroes
	/// both.
	/// </summary>
	private static int pauseCount = 0;

	/// <summary>
	/// Session-only boosters added on top of the saved counts; they are never written to progress,
	/// and ClearTempBoosters zeroes entries without removing keys.
	/// </summary>
	private static Dictionary<SpellKind, int> TempBoosters = new Dictionary<SpellKind, int>();

	/// <summary>
	/// Stores the flag locally, where 1 means enabled, and sends the server the inverse as
	/// blockNotifications, so any value other than 1 counts as blocked. If GetUpdateDataRequest
	/// returns null, only the local pref changes.
	/// </summary>
	public static void SetEnableNotifications(int enable)
	{
		Prefs.SetInt(PrefsKind.EnableNotifications, enable);
		Prefs.Save();

		UpdateDataRequest request = UpdateDataRequest.GetUpdateDataRequest(string.Empty);
        if (request != null)
        {
            request.blockNotifications = !(enable == 1);

            Server.SendPostRequest(request, null);
        }
	}

	public static bool NotificationsEnabled()
	{
		// The default of 1 makes notifications count as enabled until the player turns them off.
		int enableNotifications = Prefs.GetInt(PrefsKind.EnableNotifications, 1);

		return enableNotifications == 1;
	}

	public static void ShowGiftsAndBonusesPopup()
	{
		// Returns without showing anything while authentication is enabled but no session exists
		// yet.
		if (Auth.currentAuth == null && Auth.IsAuthEnabled())
		{
			Debug.Log("ShowGiftsAndBonusesPopup not ready - currentAuth =null");
			return;
		}
		// Runs only outside a game scene with no active game logic. Each call shows at most one
		// popup, in priority order: bonuses first, then gifts, then the mass life request.
		if (!The.scenesLogic.IsGameScene() && The.gameLogicAbstract == null)
		{
			if (Auth.loginData == null)
			{
				Debug.LogError("NULL Auth.loginData!!");
			}

			if (Auth.loginData != null && Auth.loginData.bonuses.Count > 0)
			{
				Debug.Log("Found bonuses, size:" + Auth.loginData.bonuses.Count);
				foreach (BonusResponse bonus in Auth.loginData.bonuses)
				{
					Debug.Log("Bonus: " + bonus);
				}
				// Bonuses are consumed front to back: the first is shown, applied and removed, so
				// the close callback re-enters here with the next one.
				BonusResponse bonusResponse = Auth.loginData.bonuses[0];

				RewardHelper.ShowPopup(
					bonusResponse,
					ShowGiftsAndBonusesPopup);

				ApplyBonusIfPossible(bonusResponse);

				Auth.loginData.bonuses.RemoveAt(0);
			} else if (Friends.GiftCount() > 0)
			{
				GiftResponse giftResponse = Friends.GetFirstGift();

                // A gift that is already in the mailbox is dropped from the queue without a popup,
                // so no callback reruns this method and the chain stops until the next external
                // call.
                if (!The.progress.mailbox.Contains(giftResponse))
                {
				    GuiBase.GiftResponsePopups(
                        giftResponse,
                        Friends.currentGifts,
					    ShowGiftsAndBonusesPopup);

				    GuiBase.UpdateResourceListeners(ResourceType.Mail, "RemoveAt0InRecheck"); // clear
                }
				Friends.RemoveFirstGift();
			}
			else if (Auth.CanGiftsBeSentNow() && shownMassGiftRequest == false)
			{
				// The flag is set before the popup opens, so the callback re-entry does not show
				// the mass request a second time.
				shownMassGiftRequest = true;
				SendMassGiftPopup.ShowPopup (GiftType.LIFE, ShowGiftsAndBonusesPopup);
			}
		}
	}

	/// <summary>
	/// Rubies and lives are processed here only for partners flagged localWealth; every other
	/// reward type is processed unconditionally.
	/// </summary>
	private static void ApplyBonusIfPossible(BonusResponse bonusResponse)
	{
		if (bonusResponse.rewardType == RewardType.RUBIES || bonusResponse.rewardType == RewardType.LIFE)
		{
			// partners without separate backend must update actual wealth themselves
			if (The.partnerSetup.currentPartnerConfig.localWealth)
				RewardHelper.Process(bonusResponse);
		}
		else
		{
			RewardHelper.Process(bonusResponse);
		}

	}

	/// <summary>
	/// Needs The.levelAbstract and The.gameLogicAbstract set. The picture comes from the max
	/// unlocked campaign and the star count, e.g. 3 stars gives GetImageFolder() + "Win/" +
	/// campaign + "_3.png". starCount holds Utils.Multiply of "*" by the stars, and starCountAmount
	/// holds the plain number.
	/// </summary>
	public static ShareObject GetShareObjectWin(int starsCount, DifficultyLevel difficultyLevel)
	{
		Dictionary<string, string> textVariables = new Dictionary<string, string>();
		textVariables.Add("levelNumber", The.levelAbstract.IndexTotal.ToString());
		textVariables.Add("levelScore", The.gameLogicAbstract.score.ToString());
		textVariables.Add("difficultyLevel", Localization.Get(difficultyLevel.ToString()));
		textVariables.Add("starCount", Utils.Multiply("*", starsCount));
		textVariables.Add("starCountAmount", starsCount.ToString());

		FriendInfo myInfo = Friends.GetMyInfo();
		// Falls back to a localized placeholder name when no own friend info is available.
		if (myInfo != null)
		{
			textVariables.Add("username", myInfo.name);
		}
		else
		{
			textVariables.Add("username", Localization.Get("Username"));
		}

		Campaign campaign = ProgressLogic.GetMaxUnlockedCampaign();

		string picturePath = ShareFunctions.GetImageFolder() + "Win/" + campaign + "_" + starsCount + ".png";

		ShareObject shareObject = new ShareObject(
			ShareActionTypes.Win,
			picturePath,
			textVariables);
		shareObject.CurrentLevelIndex = The.levelAbstract.Index;
		shareObject.CurrentLevelTotalIndex = The.levelAbstract.IndexTotal;

		Debug.Log(shareObject);

		return shareObject;
	}

	public static void CheckGameKind()
	{
		// Any call made outside a game switches to campaign play; other modes are left unchanged.
		if (The.gameKind == GameKind.NotInGame)
		{
			The.gameKind = GameKind.Campaign;
		}
	}

	static void ToggleBot()
	{
		// Fake purchases are switched on and off together with bot mode, and the speed moves
		// between botTimeScale and defaultTimeScale.
		GlobalSetup.bot = !GlobalSetup.bot;
		GlobalSetup.fakePurchases = GlobalSetup.bot;
		Utils.SetTimeScale(GlobalSetup.GetTimeScale());
	}

	static public void Cheats()
	{
		// Polled key handler. Ctrl+Shift+Alt+F2 enables developer mode whether or not cheats are
		// on; every later key works only when GlobalSetup.cheats is set.
		if (Utils.GetKeyDown(KeyCode.F2, control: true, shift: true, alt: true))
		{
			EnableDeveloper();
		}

		if (!GlobalSetup.cheats) return;

		if (Utils.GetKeyDown(KeyCode.F2))
		{
			ToggleBot();
		}

		if (Utils.GetKeyDown(KeyCode.F5))
		{
			GlobalSetup.nguiEnabled = !GlobalSetup.nguiEnabled;
		}

		if (Utils.GetKeyDown(KeyCode.F6))
		{
			GlobalSetup.showFps = !GlobalSetup.showFps;
		}

		if (Utils.GetKeyDown(KeyCode.Delete, control: true, shift: true, alt: true))
		{
			// Ctrl+Shift+Alt+Delete replaces progress with a default save and pushes it to the
			// server.
			The.progress = The.setup.CreateDefaultSave();
			Saves.SaveProgressToServer();
		}

		// The numpad keys scale the current speed by 1.5 and store the result as the new default.
		// For example, at 1.0 plus gives 1.5 and minus gives about 0.667.
		if (Utils.GetKeyDown(KeyCode.KeypadPlus))
		{
			GlobalSetup.defaultTimeScale = Mathf.Clamp(Time.timeScale * 1.5f, 0.011f, 99);
			Utils.SetTimeScale(GlobalSetup.GetTimeScale());
		}
		else if (Utils.GetKeyDown(KeyCode.KeypadMinus))
		{
			GlobalSetup.defaultTimeScale = Mathf.Clamp(Time.timeScale / 1.5f, 0.01f, 100);
			Utils.SetTimeScale(GlobalSetup.GetTimeScale());
		}

		// Holding a shift key sets speed 0.1 or 10, and releasing either shift sets speed 1. Each
		// guard skips the change while time is stopped, so a frozen game stays frozen.
		if (Input.GetKeyDown(KeyCode.LeftShift) && Math.Abs(Time.timeScale) > 0.0001f)
		{
			Utils.SetTimeScale(0.1f);
		}

		if (Input.GetKeyDown(KeyCode.RightShift) && Math.Abs(Time.timeScale) > 0.0001f)
		{
			Utils.SetTimeScale(10f);
		}
		
		if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))
		{
			if (Math.Abs(Time.timeScale) > 0.0001f)
			{
				Utils.SetTimeScale(1f);
			}
		}
	}

	public static bool IsPaused()
	{
		return isPaused;
	}

	public static void ResetPause()
	{
		// Drops all outstanding pauses at once and restores normal or bot speed, without calling
		// the Unpause handlers of the logic classes.
		pauseCount = 0;
		isPaused = false;
		Utils.SetTimeScale(GlobalSetup.GetTimeScale());
	}

	public static void Pause()
	{
		// Each call raises the count and notifies game, world map and main menu logic again. Time
		// is frozen only in a game scene whose logic lets popups pause it.
		pauseCount++;
		if (pauseCount > 0)
		{
			GameLogicAbstract.Pause();
			WorldMapLogic.Pause();
			MainMenuLogic.Pause();

			if (CanPopupsPauseGame())
			{
				Utils.SetTimeScale(0);
			}

			isPaused = true;
		}
	}

	private static bool CanPopupsPauseGame()
	{
		return The.scenesLogic.IsGameScene()
		       && The.gameLogicAbstract != null && The.gameLogicAbstract.CanPopupsPauseGame();
	}

	public static void Unpause()
	{
		// The logic classes resume only when the count falls to zero or below, so two Pause calls
		// need two Unpause calls.
		pauseCount--;
		if (pauseCount <= 0)
		{
			isPaused = false;

			GameLogicAbstract.Unpause();
			WorldMapLogic.Unpause();
			MainMenuLogic.Unpause();

			// Speed is restored only when Utils reports it stopped, so a pause that never froze
			// time leaves the speed alone.
			if (Utils.IsPaused())
			{
				Utils.SetTimeScale(GlobalSetup.GetTimeScale());
			}
		}
	}

	public static void OnBoosterGiven(VideoAdsPlace place, SpellKind spellKind, int amount)
	{
		AddBoosterCount(spellKind, amount);
		VideoAdRewardStat.Report(place, RewardType.BOOSTER, amount, spellKind.ToString());
	}

	public static void OnBoosterBought(SpellKind spellKind, int amount, int boosterPrice)
	{
		int boosterCount = AddBoosterCount(spellKind, amount);

		// The reported level is the current level if one is loaded, otherwise the max unlocked
		// level, otherwise 0.
		int levelTotalIndex = 0;
		if (The.levelAbstract != null)
		{
			levelTotalIndex = The.levelAbstract.IndexTotal;
		} else
		{
			CampaignLevelIndex maxLevel = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
			if (maxLevel != null)
			{
				levelTotalIndex = maxLevel.GetTotalIndex();
			}
		}

		// The balance before the purchase is reported as current rubies plus boosterPrice and the
		// balance after as current rubies, so the caller must already have deducted the price.
		PurchaseItemStat.ReportPurchaseItem(
			spellKind.ToString(),
			levelTotalIndex,
			amount,
			boosterCount,
			Wealth.Get(WealthType.RUBIES) + boosterPrice,
			boosterPrice,
			Wealth.Get(WealthType.RUBIES));
		StatisticCollector.SendEventHit("Booster", spellKind.ToString(), "Bought", 1);
	}

	public static int GetBoosterCount(SpellKind spellKind)
	{
		if (The.progress == null)
		{
			Debug.Log("No progress");
			return 0;
		}

		// Missing entries are created with zero in both tables, so reading a count can also write
		// to progress.
		if (!The.progress.Boosters.ContainsKey(spellKind))
		{
			The.progress.Boosters[spellKind] = (pint)0;
		}
		if (!TempBoosters.ContainsKey(spellKind))
		{
			TempBoosters.Add(spellKind, 0);
		}
		// Saved and temporary counts are summed, e.g. 2 saved plus 1 temporary returns 3.
		return (int)The.progress.Boosters[spellKind] + TempBoosters[spellKind];
	}

	public static bool HasTempBooster(SpellKind spellKind)
	{
		if (!TempBoosters.ContainsKey(spellKind))
		{
			return false;
		}

		return TempBoosters[spellKind] > 0;
	}

	public static bool IsSpellAvailable(SpellKind spellKind)
	{
		if (The.progress == null)
		{
			Debug.Log("No progress");
			return false;
		}

		// The spell is unlocked when the max unlocked level index reaches the start level for that
		// campaign; after that the running game decides. Outside a game this returns false.
		CampaignLevelIndex maxLevel = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
		if (maxLevel.levelIndex < The.spellSetup.GetStartLevel(maxLevel.campaign, spellKind))
		{
			return false;
		}

		if (The.gameLogicAbstract == null)
		{
			Debug.Log("No game logic");
			return false;
		}

		return The.gameLogicAbstract.IsSpellAvailable(spellKind);
	}

	// checks if spell is disabled in the level
	public static bool IsSpellAvailableInLevel(SpellKind spellKind)
	{
		if (The.progress == null)
		{
			Debug.Log("No progress");
			return false;
		}

		// Same unlock check as IsSpellAvailable, but it logs the failing indices and asks the game
		// whether the level disables the spell.
		CampaignLevelIndex maxLevel = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
		int levelIndex = The.spellSetup.GetStartLevel(maxLevel.campaign, spellKind);
		if (maxLevel.levelIndex < levelIndex)
		{
			Debug.Log("Level index so small for spell:" + spellKind + " " + maxLevel.levelIndex + " < " + levelIndex);
			return false;
		}

		if (The.gameLogicAbstract == null)
		{
			return false;
		}

		return The.gameLogicAbstract.IsSpellAvailableInLevel(spellKind);
	}

	public static bool CanCastNow(SpellKind spell)
	{
		return The.progress != null && IsSpellAvailable(spell) && GetBoosterCount(spell) > 0;
	}

	public static int AddBoosterCount(SpellKind spellKind, int delta, bool saveProgress = true)
	{
		// A negative delta drains temporary boosters first. For example, with temp 2, saved 5 and
		// delta -3, temp drops to 0, delta becomes -1 and saved becomes 4. The temporary part
		// changes even when progress is missing.
		if (delta < 0 && TempBoosters.ContainsKey(spellKind))
		{
			int temp = TempBoosters[spellKind];
			int bonusDecrease = -delta;
			if (-delta > temp)
			{
				bonusDecrease = temp;
			}
			TempBoosters[spellKind] -= bonusDecrease;
			delta += bonusDecrease;
		}

		if (The.progress == null)
		{
			Debug.LogError("The.progress is null!");
			return 0;
		}
		if (The.progress.Boosters == null)
		{
			The.progress.Boosters = new Dictionary<SpellKind, pint>();
		}
		if (!The.progress.Boosters.ContainsKey(spellKind))
		{
			The.progress.Boosters.Add(spellKind, (pint)0);
		}
		The.progress.Boosters[spellKind] = (pint)((int)The.progress.Boosters[spellKind] + delta);

		// Nothing is saved when temporary boosters covered the whole change, or when saveProgress
		// is false, as in AddResources.
		if (delta != 0 && saveProgress)
		{
			Saves.SaveProgress();
		}

		IntegrationCallbacks.UpdateBoosterButton(spellKind);

		// Returns only the saved count, without temporary boosters.
		return (int)The.progress.Boosters[spellKind];
	}

	public static void AddTempBooster(SpellKind spellKind, int delta)
	{
		if (!TempBoosters.ContainsKey(spellKind))
		{
			TempBoosters.Add(spellKind, 0);
		}
		// Temporary changes are never saved; only the booster button is refreshed.
		TempBoosters[spellKind] += delta;

		IntegrationCallbacks.UpdateBoosterButton(spellKind);
	}

	public static void ClearTempBoosters()
	{
		// Iterates over a copied key list because assigning into the dictionary while enumerating
		// its Keys would throw.
		foreach (SpellKind key in new List<SpellKind>(TempBoosters.Keys))
		{
			TempBoosters[key] = 0;
			IntegrationCallbacks.UpdateBoosterButton(key);
		}
	}

	public static void ApplyReward(LevelConfigAbstract level, bool justCompleted = false)
	{
		// Ruby rewards apply only to partners with real-money purchases disabled. The every-win
		// amount is given on each call and the once amount only when justCompleted is true, each
		// with its own popup.
		if (The.partnerSetup.currentPartnerConfig.realMoneyPurchaseDisabled)
		{
			int rubiesEveryWin = The.rubySetup.GetRubyRewardForMissionEveryWin(level.Campaign, level.Index);
			if (rubiesEveryWin > 0)
			{
				Wealth.Add(WealthType.RUBIES, rubiesEveryWin, TransactionType.BonusIncome);

				SmallItemPopup.ShowPopup(Icons.Ruby,
										 string.Format(Localization.Get("RewardEveryWin"), rubiesEveryWin + " [ruby]"),
										 null);
				Debug.Log("RewardEveryWin " + rubiesEveryWin);
			}
			
			if (justCompleted)
			{
				int rubiesOnce = The.rubySetup.GetRubyRewardForMissionOnce(level.Campaign, level.Index);
				if (rubiesOnce > 0)
				{
					Wealth.Add(WealthType.RUBIES, rubiesOnce, TransactionType.BonusIncome);

					SmallItemPopup.ShowPopup(Icons.Ruby,
											 string.Format(Localization.Get("RewardOnce"), rubiesOnce + " [ruby]"),
											 null);
					Debug.Log("RewardOnce " + rubiesOnce);
				}
			}
		}
	}

	public static int GetLimitUsingDynamicDifficulty(LevelConfigAbstract level, int limit)
	{
		// Applies only in campaign play with the DynamicDifficulty flag. The multiplier grows with
		// whole fail intervals, capped at 3. For example, interval 4, bonus 0.1 and 9 fails give
		// 9/4 = 2.25, truncated to 2, so a limit of 50 becomes 60. Below the interval the limit is
		// unchanged.
		if (The.config.HasFlag(Flag.DynamicDifficulty) && The.gameKind == GameKind.Campaign)
		{
			var levelConfig = level;

			// How many times player tried to win this level?
			float desiredFailInterval = levelConfig.dynamicDifficultyFailInterval;
			int timesFailed = ProgressLogic.GetLevelProgress(levelConfig.Campaign, levelConfig.Index).TimesFailed;

			// if player can't pass level many times - help him
			if (timesFailed >= desiredFailInterval)
			{
				// Difficulty increment step
				float increment = levelConfig.dynamicDifficultyBonus;

				// Yes, increment with progressive increment with cap
				return (int)(limit * (1f + increment * (int)Mathf.Min(timesFailed / desiredFailInterval, 3)));
			}
		}

		return limit;
	}

	public static void UpdateTimesFailed(LostCondition condition)
	{
		if (The.gameKind == GameKind.Campaign)
		{
			var levelConfig = The.levelAbstract;
			var campaignProgress = ProgressLogic.GetCampaignProgress(levelConfig.Campaign);
			LevelProgress levelProgress;
			// A missing level progress entry is created and unlocked before the failure is
			// counted.
			if (!campaignProgress.levelProgress.TryGetValue(levelConfig.Index, out levelProgress))
			{
				levelProgress = new LevelProgress();
				levelProgress.UnlockLevel();
				campaignProgress.levelProgress[levelConfig.Index] = levelProgress;
			}

			// A manual quit is still saved and reported to the server, but it does not add to
			// TimesFailed, so it does not feed dynamic difficulty.
			if (condition != LostCondition.ManualLost)
			{
				levelProgress.TimesFailed++;
			}

			Saves.SaveProgressToServer();

			Server.ReportLevelLose(levelConfig.Campaign, levelConfig.Index, levelConfig.version, levelConfig.patchVersion, condition);
		}
	}


	public static int GetWorldMapScene(Campaign campaign)
	{
		// Campaigns map to consecutive scene indices, with campaign value 1 at WorldMap, e.g.
		// campaign 3 gives WorldMap + 2.
		if (The.config.HasFlag(Flag.MULTIPLE_WORLDMAPS))
		{
			int result = (int)Scenes.WorldMap + (int)campaign - 1;
			Debug.Log("Going to map: " + campaign + " index:" + result);
			return result;
		} else
		{
			return (int)Scenes.WorldMap;
		}
	}

	public static void AssureTempBooster(SpellKind spellKind, int count)
	{
		// Tops up with temporary boosters until the total is at least count, e.g. count 3 with 1
		// owned adds 2. This method never removes boosters.
		int hasMore = GetBoosterCount(spellKind);
		int needForTest = count - hasMore;
		if (needForTest > 0)
		{
			GlobalLogic.AddTempBooster(spellKind, needForTest);
		}
	}

	public static LevelConfigAbstract CreateLevelFromJson(string json)
	{
		// The level component lives on a new GameObject that survives scene loads. It is destroyed
		// when parsing yields no level; otherwise it is named after the parsed data and left to
		// the caller.
		var go = new GameObject();
		UnityEngine.Object.DontDestroyOnLoad(go);
		LevelConfigAbstract rawLevel;
		var parsedData = The.setup.DeserializeLevelConfig(json, go, out rawLevel);
		if (rawLevel == null)
		{
			// bad json
			UnityEngine.Object.Destroy(go);
			return null;
		}
		go.name = parsedData.Name;
		return rawLevel;
	}

	public static void EnableDeveloper()
	{
		// Besides the developer flag, this unlocks profiles, key options and full multiplayer in
		// the current partner config.
		GlobalSetup.developer = true;
		The.partnerSetup.currentPartnerConfig.profilesEnabled = true;
		The.partnerSetup.currentPartnerConfig.keyOptionsEnabled = true;
		The.partnerSetup.currentPartnerConfig.fullMultiplayer = true;
		The.partnerSetup.currentPartnerConfig.multiplayerDisabled = false;

	}

	public static void AddResources(SpellKind resource, int count)
	{
		// Resources are boosters under another name; adding them changes counts without saving
		// progress.
		AddBoosterCount(resource, count, false);
	}

	public static int GetResourceCount(SpellKind spellKind)
	{
		return GetBoosterCount(spellKind);
	}
}
