/*
 * Drives the game through scripted sessions to check world-map flow: level gates (stars, time,
 * rubies, keys), the intro comic, losing a level, friends' faces on the map and the campaign
 * unlock popup. Each test passes a script to game.Run inside Session.Play and asserts on the text
 * it returns for "screen", which lists UI objects indented under their parents. Progress is often
 * set directly through ProgressLogic, Wealth or a level's requirements, and then read back through
 * the drawn UI. CompleteAllBut is shared with ProgressTests to reach a late level quickly.
 */
using UnityEngine;
using Xunit;

public class MapFlowTests
{
	/// <summary>
	/// Path prefix of the level buttons; a button is named LevelButton plus campaign number, a dash
	/// and its index in that campaign.
	/// </summary>
	const string Buttons = "WorldMap/worldMapSimpleScript/levelButtonParent/";

	[Fact]
	public void ANewPlayerMeetsTheFirstGateTheRubyGateOfLevel5WithTheRubiesTheyStartWith()
	{
		Session.Play(game =>
		{
			// Waits for startup and accepts the user agreement, the same opening every session
			// uses before the main menu can be clicked.
			game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
			// Completing levels 1 to 4 makes level 5, whose gate is rubies, the current one on the
			// map.
			for (int i = 1; i <= 4; i++)
				ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, i, 100000);
			string map = game.Run("click MainMenuUi/playButton", "frames 200", "screen");
			Assert.Contains("LevelButton1-5\n        levelLabel \"5\"\n        icon [level-map-requirements-current]", map);
			string popup = game.Run("click " + Buttons + "LevelButton1-5", "frames 30", "screen");
			// The panel reads "20/10", so the starting rubies already exceed the gate's 10 and it
			// offers UnlockButton rather than a buy option.
			Assert.Contains("LevelRequirementsButtonRuby\n    rubyPanelName \"Rubies: 20/10\"\n    rubyPanelDescr \"Collect 10 [ruby] to unlock\"\n    UnlockButton\n", popup);
			Assert.DoesNotContain("LevelRequirementsButtonKeys", popup);
			popup = game.Run("click DifficultySelectorPopup/LevelRequirementsButtonRuby/UnlockButton", "frames 30", "screen");
			Assert.Equal(UnlockState.RequirementsMetUnlocked, ProgressLogic.GetLevelUnlockState(The.campaigns.GetLevelByIndex(Campaign.FirstCampaign, 5, false)));
			// Still 20 after unlocking, so passing this ruby gate checks the balance and spends
			// nothing.
			Assert.Equal(20, Wealth.Get(WealthType.RUBIES));
			Assert.Contains("currentLevelIndex \"5\"", game.Run("click DifficultySelectorPopup/PlayButton", "frames 200", "screen"));
		});
	}

	[Fact]
	public void TheKeysGateOfTheLastLevelOpensFromTheMapAndItsKeysAreBoughtBeforeItPlays()
	{
		Session.Play(game =>
		{
			game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
			// Completes both earlier campaigns and levels 1 and 2 of the third, leaving 3-3 as the
			// current level.
			CompleteAllBut(Campaign.ThirdCampaign, 3);
			string map = game.Run("click MainMenuUi/playButton", "frames 200", "screen");
			// Map labels count across campaigns, so the third level of the third campaign shows
			// "12".
			Assert.Contains("LevelButton3-3\n        levelLabel \"12\"\n        icon [level-map-requirements-current]", map);
			string popup = game.Run("click " + Buttons + "LevelButton3-3", "frames 30", "screen");
			Assert.Contains("DifficultySelectorPopup\n  levelLabel \"Level 12\"", popup);
			Assert.Contains("LevelRequirementsButtonKeys\n    keyAmount \"Keys: 0/3\"\n    AskKeysButton\n    BuyKeysButton\n    PriceButton \"27\"", popup);
			Assert.DoesNotContain("LevelRequirementsButtonStars", popup);
			// Return on an unmet keys gate must not start the level; no GameLogic object appears.
			Assert.DoesNotContain("GameLogic", game.Run("key Return", "frames 60", "screen"));
			// Buying the 3 missing keys costs 27 rubies, so 30 leaves exactly 3, checked two lines
			// below.
			Wealth.Set(WealthType.RUBIES, 30);
			popup = game.Run("click DifficultySelectorPopup/LevelRequirementsButtonKeys/BuyKeysButton", "frames 30", "screen");
			Assert.Equal(3, Wealth.Get(WealthType.RUBIES));
			Assert.Equal(UnlockState.RequirementsMetUnlocked, ProgressLogic.GetLevelUnlockState(The.campaigns.GetLevelByIndex(Campaign.ThirdCampaign, 3, false)));
			// Once the keys are bought, the popup drops the keys panel and shows PlayButton
			// straight away.
			Assert.Contains("DifficultySelectorPopup\n  PlayButton", popup);
			Assert.DoesNotContain("LevelRequirementsButtonKeys", popup);
			Assert.Contains("currentLevelIndex \"12\"", game.Run("click DifficultySelectorPopup/PlayButton", "frames 200", "screen"));
		});
	}

	// Completes every level before the given one, gated ones included, as wins do.
	internal static void CompleteAllBut(Campaign campaign, int index)
	{
		// Relies on Campaign values being ordered so that ++ walks from the first campaign
		// forward. For campaign Third and index 3 the inner condition stops only in the third
		// campaign, once i reaches 3: every level of the first and second campaigns and levels 1
		// and 2 of the third are completed.
		for (Campaign c = Campaign.FirstCampaign; c <= campaign; c++)
			for (int i = 1; i <= The.campaigns.GetLevelCount(c) && (c < campaign || i < index); i++)
				ProgressLogic.SetLevelCompleted(c, i, 100000);
	}

	[Fact]
	public void TheFirstLevelOfACampaignShowsItsIntroComicAndThenStartsTheLevel()
	{
		Session.Play(game =>
		{
			// With no level completed, Play goes straight to the first level, and its comic is on
			// screen after 30 frames, before the level is built.
			string comic = game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60", "click MainMenuUi/playButton", "frames 30", "screen");
			Assert.Contains("Comix\n  Pages0\n", comic);
			Assert.DoesNotContain("GameLogic", comic);
			string level = game.Run("frames 100", "screen");
			Assert.DoesNotContain("Comix", level);
			Assert.Contains("currentLevelIndex \"1\"", level);
			// The comic's follow-up action is cleared after it runs.
			Assert.Null(The.scenesLogic.afterComixAction);
		});
	}

	[Fact]
	public void QuittingALevelLosesItAndLeadsBackToTheMapAndFromThereToTheMenu()
	{
		Session.Play(game =>
		{
			ToMap(game);
			// ToMap completed level 1, so level 2 is the one started here.
			game.Run("click " + Buttons + "LevelButton1-2", "frames 30", "click DifficultySelectorPopup/PlayButton", "frames 100");
			// Leaving through the pause menu's map button counts as losing, so the lose popup
			// comes up.
			game.Run("frames 120", "click GameGui/topPanel/pauseButton", "frames 20", "click LevelPausePopup/ToMapButton");
			Assert.Contains("levelLabel \"Level 2 failed\"", game.Run("frames 300", "screen"));
			string popup = game.Run("click LoseLevelPopup/ToMapButton", "frames 30", "screen");
			// Only level 1 is complete, and its 3 stars show against the campaign's 15.
			Assert.Contains("WorldMapPopup\n  Header \"First campaign\"\n  StarsLabel \"3/15 [star]\"", popup);
			string map = game.Run("click WorldMapPopup/MapButton", "frames 200", "screen");
			Assert.Contains("LevelButton1-2\n        levelLabel \"2\"\n        icon [level-map-current]", map);
			// The lost level stays incomplete and is still marked current on the map.
			Assert.False(ProgressLogic.IsLevelCompleted(The.levelAbstract));
			// Closing the map returns to the main menu, and the map object is gone from the screen
			// dump.
			string menu = game.Run("click WorldMap/Close", "frames 60", "screen");
			Assert.DoesNotContain("worldMapSimpleScript", menu);
			Assert.Contains("MainMenuUi", menu);
		});
	}

	[Fact]
	public void TheMapShowsMeAtMyCurrentLevelAndAFriendAtTheLevelAfterTheirLast()
	{
		// The server is set up before the session: both accounts are friends of each other, and
		// the friend has results only for levels 1 and 3.
		GameServer server = Session.StartServer();
		GameServer.Account me = new GameServer.Account { uid = "100000000000001", token = "me-token" };
		GameServer.Account ann = new GameServer.Account { uid = "friend1", name = "Ann", token = "friend1-token" };
		me.friends.Add(ann.uid);
		ann.friends.Add(me.uid);
		// Each level entry holds an int array; the first value is treated as a score elsewhere in
		// these tests.
		ann.levels["FirstCampaign"] = new System.Collections.Generic.SortedDictionary<int, int[]> { { 1, new[] { 4200, 3 } }, { 3, new[] { 900, 1 } } };
		server.Accounts[me.uid] = me;
		server.Accounts[ann.uid] = ann;
		Session.Play(game =>
		{
			game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60", "click MainMenuUi/fbLoginButton", "frames 100");
			string map = ToMap(game);
			// LevelButtonLoaderUnity2 is the loader of level 2, the player's current level after
			// ToMap completed level 1.
			Assert.Contains("LevelButtonLoaderUnity2\n    levelButton\n", map);
			Assert.Matches("LevelButtonLoaderUnity2\n(    .*\n)*      MapMePrefab\\(Clone\\)\n", map);
			// The friend's last result is level 3, so the face sits at loader 4, the level after
			// it; no friend face is on loader 3 or 5.
			Assert.Matches("LevelButtonLoaderUnity4\n(    .*\n)*      MapFriendPrefab\\(Clone\\)\n        nameLabel \"Ann\"", map);
			Assert.DoesNotMatch("LevelButtonLoaderUnity[35]\n(    .*\n)*      MapFriendPrefab", map);
			// Back on the map after the next level, the player's face walks on from where it stood.
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 2, 100000);
			// Closing and reopening the map rebuilds it from progress that now has level 2
			// complete.
			game.Run("click WorldMap/Close", "frames 60", "click MainMenuUi/playButton", "frames 200");
			// A TweenPosition on the player's face shows it is moving to the new current level,
			// not placed there directly.
			Assert.NotNull(GameObject.Find("MapMePrefab(Clone)").GetComponent<TweenPosition>());
		}, server);
		// Stopped after the session ends so the game's requests during the run are still answered.
		server.Stop();
	}

	[Fact]
	public void TheStarsTimeAndRubyGatesOfferTheirUnlockOnlyOnceMetAndKeysCountWhicheverWayTheyArrive()
	{
		Session.Play(game =>
		{
			game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
			LevelConfigAbstract third = The.campaigns.GetLevelByIndex(Campaign.FirstCampaign, 3, false), fourth = The.campaigns.GetLevelByIndex(Campaign.FirstCampaign, 4, false);
			// Level 3 gets a two-key gate; a single AddKey leaves it unmet and AddKeys for one
			// more meets it.
			third.requirements = LevelRequirements.Deserialize("{\"keys\":2}");
			fourth.requirements = LevelRequirements.Deserialize("{\"hours\":1}");
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 2, 100000);
			ProgressLogic.AddKey(Campaign.FirstCampaign, 3);
			Assert.Equal(UnlockState.RequirementsNotMet, ProgressLogic.GetLevelUnlockState(third));
			ProgressLogic.AddKeys(1, Campaign.FirstCampaign, 3);
			// RequirementsMet differs from RequirementsMetUnlocked: the gate is satisfied but the
			// player has not pressed unlock yet.
			Assert.Equal(UnlockState.RequirementsMet, ProgressLogic.GetLevelUnlockState(third));

			int stars = ProgressLogic.GetTotalStars();
			// Asks for one star more than the player has, so the stars panel opens with the
			// StarsButton and no UnlockButton.
			third.requirements = LevelRequirements.Deserialize("{\"stars\":" + (stars + 1) + "}");
			game.Run("click MainMenuUi/playButton", "frames 200");
			string popup = game.Run("click " + Buttons + "LevelButton1-3", "frames 30", "screen");
			Assert.Contains("LevelRequirementsButtonStars\n    starPanelName \"Stars: " + stars + "/" + (stars + 1) + "\"\n    starPanelDescr \"Collect " + (stars + 1) + " [star] to unlock\"\n    StarsButton\n", popup);
			// One bonus star brings the total to the gate's count, so reopening the popup now
			// offers UnlockButton.
			The.progress.bonusStars++;
			popup = game.Run("key Escape", "frames 30", "click " + Buttons + "LevelButton1-3", "frames 30", "click DifficultySelectorPopup/LevelRequirementsButtonStars/UnlockButton", "frames 30", "screen");
			Assert.Equal(UnlockState.RequirementsMetUnlocked, ProgressLogic.GetLevelUnlockState(third));
			Assert.Contains("DifficultySelectorPopup\n  PlayButton", popup);

			// Progress set here reaches the map's buttons once the page is drawn again.
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 3, 100);
			// Paging away and back redraws the map page; without it the buttons keep the progress
			// they had when drawn.
			string[] redraw = { "key Escape", "frames 30", "click WorldMap/worldMapSimpleScript/nextPage", "frames 30", "click WorldMap/worldMapSimpleScript/prevPage", "frames 30" };
			game.Run(redraw);
			// Just after level 3 was completed, the countdown reads 59:5x, and pressing unlock
			// does not unlock a level still waiting.
			Assert.Contains("LevelRequirementsButtonTime\n    timeCountdown\n      label \"59:5", game.Run("click " + Buttons + "LevelButton1-4", "frames 30", "click DifficultySelectorPopup/LevelRequirementsButtonTime/UnlockButton", "frames 30", "screen"));
			Assert.Equal(UnlockState.RequirementsNotMet, ProgressLogic.GetLevelUnlockState(fourth));
			// Moving level 3's completion time back by 7200 puts it well past the one-hour wait,
			// so the next unlock press succeeds.
			ProgressLogic.GetLevelProgress(Campaign.FirstCampaign, 3).completionTime -= 7200;
			game.Run("key Escape", "frames 30", "click " + Buttons + "LevelButton1-4", "frames 30", "click DifficultySelectorPopup/LevelRequirementsButtonTime/UnlockButton", "frames 30");
			Assert.Equal(UnlockState.RequirementsMetUnlocked, ProgressLogic.GetLevelUnlockState(fourth));

			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 4, 100);
			// With 5 rubies against a gate of 10, the ruby panel offers RubyButton, which opens
			// the shop.
			Wealth.Set(WealthType.RUBIES, 5);
			game.Run(redraw);
			Assert.Contains("LevelRequirementsButtonRuby\n    rubyPanelName \"Rubies: 5/10\"\n    rubyPanelDescr \"Collect 10 [ruby] to unlock\"\n    RubyButton\n", game.Run("click " + Buttons + "LevelButton1-5", "frames 30", "screen"));
			Assert.Contains("BuyScreenNew", game.Run("click DifficultySelectorPopup/LevelRequirementsButtonRuby/RubyButton", "frames 30", "screen"));
		});
	}

	[Fact]
	public void TheCampaignUnlockPopupOpensOnlyWhenForcedAndItsShopVipAndStarsButtonsAct()
	{
		Session.Play(game =>
		{
			game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
			int checks = 0;
			// Without the final true argument, the popup does not appear.
			CampaignUnlockPopup.ShowPopup(Campaign.SecondCampaign, () => checks++, null);
			Assert.DoesNotContain("CampaignUnlockPopup", game.Run("frames 30", "screen"));
			CampaignUnlockPopup.ShowPopup(Campaign.SecondCampaign, () => checks++, null, true);
			Assert.Contains("CampaignUnlockPopup", game.Run("frames 30", "screen"));
			// The ruby button opens the shop, showing the starting 20 rubies.
			Assert.Contains("BuyScreenNew\n  RubiesLabel \"20 [ruby]\"", game.Run("click CampaignUnlockPopup/RubyButton", "frames 30", "screen"));
			Assert.DoesNotContain("CampaignUnlockPopup", game.Run("key Escape", "frames 30", "screen"));
			// Escape from the shop also closes the unlock popup, and the callback has run once.
			Assert.Equal(1, checks);
			CampaignUnlockPopup.ShowPopup(Campaign.SecondCampaign, () => checks++, null, true);
			// The stars button leads to a level popup for level 1.
			Assert.Contains("levelLabelNumber \"1\"", game.Run("frames 30", "click CampaignUnlockPopup/StarsButton", "frames 30", "screen"));
			string shown = game.Run("click CampaignUnlockPopup/VipButton", "frames 30", "screen");
			// The VIP purchase is cancelled with nothing charged, and the unlock popup closes,
			// running the callback a second time.
			Assert.Contains("Text \"The purchase was cancelled, nothing was charged\"", shown);
			Assert.DoesNotContain("CampaignUnlockPopup", shown);
			Assert.Equal(2, checks);
		});
	}

	/// <summary>
	/// Accepts the agreement, completes level 1 and opens the map, returning its screen dump; level
	/// 2 is then current.
	/// </summary>
	static string ToMap(Session game)
	{
		game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
		return game.Run("click MainMenuUi/playButton", "frames 200", "screen");
	}
}
