using UnityEngine;
using Xunit;

public class MapFlowTests
{
	const string Buttons = "WorldMap/worldMapSimpleScript/levelButtonParent/";

	[Fact]
	public void AGatedLevelOpensFromTheMapOnlyOnceUnlockedAndItsTimeKeysRubyAndStarGatesHoldUntilMet()
	{
		Session.Play(game =>
		{
			game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
			LevelConfigAbstract gate = The.campaigns.GetLevelByIndex(Campaign.FirstCampaign, 3, false);
			gate.requirements = LevelRequirements.Deserialize("{\"keys\":2}");
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 2, 100000);
			string map = game.Run("click MainMenuUi/playButton", "frames 200", "screen");
			Assert.Contains("LevelButton1-3\n        levelLabel \"3\"\n        icon [level-map-requirements-current]", map);
			Assert.DoesNotContain("DifficultySelectorPopup", game.Run("click " + Buttons + "LevelButton1-3", "frames 30", "screen"));
			Assert.Equal(UnlockState.RequirementsNotMet, ProgressLogic.GetLevelUnlockState(gate));
			ProgressLogic.AddKey(Campaign.FirstCampaign, 3);
			Assert.Equal(UnlockState.RequirementsNotMet, ProgressLogic.GetLevelUnlockState(gate));
			ProgressLogic.AddKeys(1, Campaign.FirstCampaign, 3);
			Assert.Equal(UnlockState.RequirementsMet, ProgressLogic.GetLevelUnlockState(gate));

			gate.requirements = LevelRequirements.Deserialize("{\"hours\":1}");
			Assert.Equal(UnlockState.RequirementsNotMet, ProgressLogic.GetLevelUnlockState(gate));
			ProgressLogic.GetLevelProgress(Campaign.FirstCampaign, 2).completionTime -= 2 * 3600;
			Assert.Equal(UnlockState.RequirementsMet, ProgressLogic.GetLevelUnlockState(gate));

			gate.requirements = LevelRequirements.Deserialize("{\"ruby\":" + (Wealth.Get(WealthType.RUBIES) + 5) + "}");
			Assert.Equal(UnlockState.RequirementsNotMet, ProgressLogic.GetLevelUnlockState(gate));
			Wealth.Set(WealthType.RUBIES, Wealth.Get(WealthType.RUBIES) + 5);
			Assert.Equal(UnlockState.RequirementsMet, ProgressLogic.GetLevelUnlockState(gate));

			gate.requirements = LevelRequirements.Deserialize("{\"stars\":" + (ProgressLogic.GetTotalStars() + 1) + "}");
			Assert.Equal(UnlockState.RequirementsNotMet, ProgressLogic.GetLevelUnlockState(gate));
			ProgressLogic.UnlockLevel(Campaign.FirstCampaign, 3);
			Assert.Equal(UnlockState.RequirementsMetUnlocked, ProgressLogic.GetLevelUnlockState(gate));
			string popup = game.Run("click " + Buttons + "LevelButton1-3", "frames 30", "screen");
			Assert.Contains("DifficultySelectorPopup", popup);
			Assert.Contains("levelLabelNumber \"3\"", popup);
		});
	}

	[Fact]
	public void ALevelWithAnIntroComicShowsItsPagesAndThenStartsTheLevel()
	{
		Session.Play(game =>
		{
			ToMap(game);
			The.campaigns.GetLevelByIndex(Campaign.FirstCampaign, 2, false).IntroScene = "Comix";
			game.Run("click " + Buttons + "LevelButton1-2", "frames 30");
			string comic = game.Run("click DifficultySelectorPopup/PlayButton", "frames 30", "screen");
			Assert.Contains("Comix\n  Pages0\n", comic);
			Assert.DoesNotContain("GameLogic", comic);
			string level = game.Run("frames 60", "screen");
			Assert.DoesNotContain("Comix", level);
			Assert.Contains("currentLevelIndex \"2\"", level);
			Assert.Null(The.scenesLogic.afterComixAction);
		});
	}

	[Fact]
	public void TheStarringScreenOpensItsOwnSceneAndKeepsShowingItsPages()
	{
		Session.Play(game =>
		{
			ToMap(game);
			The.scenesLogic.LoadStarring();
			Assert.Contains("Starring\n  Pages0\n", game.Run("frames 30", "screen"));
			Assert.Equal("Starring", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			Assert.Contains("Starring\n  Pages0\n", game.Run("frames 200", "screen"));
		});
	}

	[Fact]
	public void QuittingALevelLosesItAndLeadsBackToTheMapAndFromThereToTheMenu()
	{
		Session.Play(game =>
		{
			ToMap(game);
			game.Run("click " + Buttons + "LevelButton1-2", "frames 30", "click DifficultySelectorPopup/PlayButton", "frames 100");
			LevelPausePopup.ShowPopup(The.levelAbstract);
			game.Run("frames 20");
			LevelPausePopup.instance.ToMenu();
			Assert.Contains("levelLabel \"Level 2 failed\"", game.Run("frames 300", "screen"));
			string popup = game.Run("click LoseLevelPopup/ToMapButton", "frames 30", "screen");
			Assert.Contains("WorldMapPopup\n  Header \"First campaign\"\n  StarsLabel \"3/15 [star]\"", popup);
			string map = game.Run("click WorldMapPopup/MapButton", "frames 200", "screen");
			Assert.Contains("LevelButton1-2\n        levelLabel \"2\"\n        icon [level-map-current]", map);
			Assert.False(ProgressLogic.IsLevelCompleted(The.levelAbstract));
			string menu = game.Run("click WorldMap/Close", "frames 60", "screen");
			Assert.DoesNotContain("worldMapSimpleScript", menu);
			Assert.Contains("MainMenuUi", menu);
		});
	}

	[Fact]
	public void TheMapShowsMeAtMyCurrentLevelAndAFriendAtTheLevelAfterTheirLast()
	{
		GameServer server = Session.StartServer();
		GameServer.Account me = new GameServer.Account { uid = "100000000000001", token = "me-token" };
		GameServer.Account ann = new GameServer.Account { uid = "friend1", name = "Ann", token = "friend1-token" };
		me.friends.Add(ann.uid);
		ann.friends.Add(me.uid);
		ann.levels["FirstCampaign"] = new System.Collections.Generic.SortedDictionary<int, int[]> { { 1, new[] { 4200, 3 } }, { 3, new[] { 900, 1 } } };
		server.Accounts[me.uid] = me;
		server.Accounts[ann.uid] = ann;
		Session.Play(game =>
		{
			game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60", "click MainMenuUi/fbLoginButton", "frames 100");
			string map = ToMap(game);
			Assert.Contains("LevelButtonLoaderUnity2\n    levelButton\n", map);
			Assert.Matches("LevelButtonLoaderUnity2\n(    .*\n)*      MapMePrefab\\(Clone\\)\n", map);
			Assert.Matches("LevelButtonLoaderUnity4\n(    .*\n)*      MapFriendPrefab\\(Clone\\)\n        nameLabel \"Ann\"", map);
			Assert.DoesNotMatch("LevelButtonLoaderUnity[35]\n(    .*\n)*      MapFriendPrefab", map);
		}, server);
		server.Stop();
	}

	[Fact]
	public void AGateButtonOffersItsUnlockOnlyOnceTheStarsKeysOrWaitingTimeAreThereAndUnlockingOpensTheLevel()
	{
		Session.Play(game =>
		{
			game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
			LevelConfigAbstract third = The.campaigns.GetLevelByIndex(Campaign.FirstCampaign, 3, false), fourth = The.campaigns.GetLevelByIndex(Campaign.FirstCampaign, 4, false);
			third.requirements = LevelRequirements.Deserialize("{\"stars\":1}");
			fourth.requirements = LevelRequirements.Deserialize("{\"keys\":2}");
			LevelRequirementsButtonStars stars = new GameObject("StarsGate").AddComponent<LevelRequirementsButtonStars>();
			stars.UnlockButton = UiMoreTests.Child<UIButton>(stars, "UnlockButton");
			stars.StarsButton = UiMoreTests.Child<UIButton>(stars, "StarsButton");
			stars.starPanelName = UiMoreTests.Child<UILabel>(stars, "starPanelName");
			stars.starPanelDescr = UiMoreTests.Child<UILabel>(stars, "starPanelDescr");
			stars.Sync(third);
			Assert.Contains("StarsGate\n  StarsButton\n  starPanelName \"Stars: 0/1\"\n  starPanelDescr \"Collect 1 [star] to unlock\"", game.Run("screen"));
			The.progress.bonusStars++;
			stars.Sync(third);
			string popup = game.Run("screen", "click StarsGate/UnlockButton", "frames 30", "screen");
			Assert.Contains("StarsGate\n  UnlockButton\n  starPanelName \"Stars: 1/1 - done!\"", popup);
			Assert.Contains("levelLabelNumber \"3\"", popup);
			Assert.Equal(UnlockState.RequirementsMetUnlocked, ProgressLogic.GetLevelUnlockState(third));

			LevelRequirementsButtonKeys keys = new GameObject("KeysGate").AddComponent<LevelRequirementsButtonKeys>();
			keys.UnlockButton = UiMoreTests.Child<UIButton>(keys, "UnlockButton");
			keys.BuyKeysButton = UiMoreTests.Child<UIButton>(keys, "BuyKeysButton");
			keys.keyAmount = UiMoreTests.Child<UILabel>(keys, "keyAmount");
			keys.PriceButton = UiMoreTests.Child<UILabel>(keys, "PriceButton");
			ProgressLogic.AddKey(Campaign.FirstCampaign, 4);
			keys.Sync(fourth);
			Assert.Contains("KeysGate\n  BuyKeysButton\n  keyAmount \"Keys: 1/2\"\n  PriceButton \"27\"", game.Run("screen"));
			Wealth.Set(WealthType.RUBIES, 30);
			popup = game.Run("click KeysGate/BuyKeysButton", "frames 30", "screen");
			Assert.Contains("levelLabelNumber \"4\"", popup);
			Assert.Equal(3, Wealth.Get(WealthType.RUBIES));
			Assert.Equal(UnlockState.RequirementsMetUnlocked, ProgressLogic.GetLevelUnlockState(fourth));
			keys.Sync(fourth);
			Assert.Contains("KeysGate\n  UnlockButton\n  BuyKeysButton\n  keyAmount \"Keys: 2/2\"", game.Run("screen"));

			LevelConfigAbstract fifth = The.campaigns.GetLevelByIndex(Campaign.FirstCampaign, 5, false);
			fifth.requirements = LevelRequirements.Deserialize("{\"hours\":1}");
			LevelRequirementsButtonTime time = new GameObject("TimeGate").AddComponent<LevelRequirementsButtonTime>();
			time.UnlockButton = UiMoreTests.Child<UIButton>(time, "UnlockButton");
			time.timeCountdown = UiMoreTests.Child<UILabel>(time, "timeCountdown").gameObject.AddComponent<CountDown>();
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 4, 100);
			time.Sync(fifth);
			Assert.Contains("timeCountdown \"59:59\"", game.Run("click TimeGate/UnlockButton", "frames 30", "screen"));
			Assert.NotEqual(UnlockState.RequirementsMetUnlocked, ProgressLogic.GetLevelUnlockState(fifth));
			ProgressLogic.GetLevelProgress(Campaign.FirstCampaign, 4).completionTime -= 7200;
			time.Sync(fifth);
			game.Run("click TimeGate/UnlockButton", "frames 30");
			Assert.Equal(UnlockState.RequirementsMetUnlocked, ProgressLogic.GetLevelUnlockState(fifth));
		});
	}

	[Fact]
	public void TheCampaignUnlockPopupOpensOnlyWhenForcedAndItsShopVipAndStarsButtonsAct()
	{
		Session.Play(game =>
		{
			game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
			int checks = 0;
			CampaignUnlockPopup.ShowPopup(Campaign.SecondCampaign, () => checks++, null);
			Assert.DoesNotContain("CampaignUnlockPopup", game.Run("frames 30", "screen"));
			CampaignUnlockPopup.ShowPopup(Campaign.SecondCampaign, () => checks++, null, true);
			Assert.Contains("CampaignUnlockPopup", game.Run("frames 30", "screen"));
			Assert.Contains("BuyScreenNew\n  RubiesLabel \"20 [ruby]\"", game.Run("click CampaignUnlockPopup/RubyButton", "frames 30", "screen"));
			Assert.DoesNotContain("CampaignUnlockPopup", game.Run("key Escape", "frames 30", "screen"));
			Assert.Equal(1, checks);
			CampaignUnlockPopup.ShowPopup(Campaign.SecondCampaign, () => checks++, null, true);
			Assert.Contains("levelLabelNumber \"1\"", game.Run("frames 30", "click CampaignUnlockPopup/StarsButton", "frames 30", "screen"));
			string shown = game.Run("click CampaignUnlockPopup/VipButton", "frames 30", "screen");
			Assert.Contains("Text \"The purchase was cancelled, nothing was charged\"", shown);
			Assert.DoesNotContain("CampaignUnlockPopup", shown);
			Assert.Equal(2, checks);
		});
	}

	static string ToMap(Session game)
	{
		game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
		return game.Run("click MainMenuUi/playButton", "frames 200", "screen");
	}
}
