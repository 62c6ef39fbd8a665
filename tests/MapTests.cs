/*
 * Checks the world map's basic behaviour: button states for done, current and locked levels, how a
 * win changes them, replay with its minimap, paging between campaigns, the campaign selection
 * screen and the gift counter without friends. Every test starts with ToMap, which completes level
 * 1 before opening the map, so level 2 is current and level 3 locked. WinLevelTwo starts level 2
 * from its loader, forces a win and waits until the progress records it, leaving the win popup
 * open for the caller.
 */
using Xunit;

public class MapTests
{
	const string Buttons = "WorldMap/worldMapSimpleScript/levelButtonParent/";

	[Fact]
	public void PlayOpensTheMapWithDoneCurrentAndLockedLevels()
	{
		Session.Play(game =>
		{
			string map = ToMap(game);
			Assert.Contains("\"First campaign\"", map);
			// The star sprite name is built from the stars for score 100000 on level 1, so the
			// test follows the level's star thresholds.
			Assert.Contains("LevelButton1-1\n        levelLabel \"1\"\n        icon [level-map-done]\n        stars [star-map-" + ProgressLogic.GetStars(Campaign.FirstCampaign, 1, 100000) + "]", map);
			Assert.Contains("LevelButton1-2\n        levelLabel \"2\"\n        icon [level-map-current]", map);
			Assert.Contains("LevelButton1-3\n        levelLabel \"3\"\n        icon [level-map-locked]", map);
		});
	}

	[Fact]
	public void AWinOnALevelTappedOnTheMapUnlocksTheNextLevelThere()
	{
		Session.Play(game =>
		{
			ToMap(game);
			WinLevelTwo(game);
			// Going to the map from the win popup first shows the campaign summary popup, not the
			// map itself.
			Assert.Contains("WorldMapPopup", game.Run("click WinLevelPopup/ToMapButton", "frames 30", "screen"));
			string map = game.Run("click WorldMapPopup/MapButton", "frames 200", "screen");
			Assert.Contains("LevelButton1-2\n        levelLabel \"2\"\n        icon [level-map-done]", map);
			Assert.Contains("LevelButton1-3\n        levelLabel \"3\"\n        icon [level-map-current]", map);
		});
	}

	[Fact]
	public void ReplayAfterAWinOffersTheSameLevelAgainWhosePopupDrawsItsBoardOnTheMinimap()
	{
		Session.Play(game =>
		{
			ToMap(game);
			WinLevelTwo(game);
			string popup = game.Run("click WinLevelPopup/ReplayButton", "frames 30", "screen");
			Assert.Contains("DifficultySelectorPopup", popup);
			Assert.Contains("levelLabelNumber \"2\"", popup);
			// The minimap draws the level's board, so at least one block sprite appears under the
			// map panel.
			Assert.Contains("  Minimap\n    mapPanel\n      spritePrefab(Clone)\n        block [Block]", game.Run("click DifficultySelectorPopup/minimapButton", "frames 10", "screen"));
		});
	}

	[Fact]
	public void PagingTurnsToTheNextCampaignAndBack()
	{
		Session.Play(game =>
		{
			ToMap(game);
			string next = game.Run("click WorldMap/worldMapSimpleScript/nextPage", "frames 30", "screen");
			Assert.Contains("\"Second campaign\"", next);
			// Labels continue across campaigns: the first level of the second campaign is shown as
			// 6, still locked.
			Assert.Contains("LevelButton2-1\n        levelLabel \"6\"\n        icon [level-map-locked]", next);
			Assert.Contains("\"First campaign\"", game.Run("click WorldMap/worldMapSimpleScript/prevPage", "frames 30", "screen"));
		});
	}

	[Fact]
	public void PickingACampaignOnTheSelectionScreenShowsItsLevels()
	{
		Session.Play(game =>
		{
			ToMap(game);
			// Starts at level 2 because ToMap already completed level 1.
			for (int level = 2; level <= The.campaigns.GetLevelCount(Campaign.FirstCampaign); level++)
				ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, level, 100000);
			string screen = game.Run("click WorldMap/worldMapSimpleScript/campaignSelectionButton", "frames 30", "screen");
			// Every level of the campaign was completed with score 100000, and the count shown is
			// 3 stars per level, against the campaign's maximum.
			Assert.Contains("stars \"" + 3 * The.campaigns.GetLevelCount(Campaign.FirstCampaign) + "/" + The.campaigns.GetMaxStarsInCampaign(Campaign.FirstCampaign), screen);
			string map = game.Run("click CampaignSelectionScreen/SecondCampaign", "frames 60", "screen");
			Assert.Contains("\"Second campaign\"", map);
			Assert.Contains("LevelButton2-1", map);
		});
	}

	[Fact]
	public void WithoutFriendsTheGiftCounterShowsTheTimerPopupWhichStaysAndOffersTheInvite()
	{
		Session.Play(game =>
		{
			ToMap(game);
			string shown = game.Run("click GiftCounter/Button", "frames 30", "screen");
			// With no friends the gift timer reads "0:00" and the popup offers an invite button.
			Assert.Contains("GiftNotSentTimerPopup\n  timer\n    label \"0:00\"\n  inviteButtons\n    InviteButtonFb", shown);
			// The popup is still open after 300 frames, so it does not close by itself.
			Assert.Contains("GiftNotSentTimerPopup", game.Run("frames 300", "screen"));
			shown = game.Run("click GiftNotSentTimerPopup/inviteButtons/InviteButtonFb", "frames 30", "screen");
			Assert.Contains("InviteFriendsPopup", shown);
			Assert.DoesNotContain("GiftNotSentTimerPopup", shown);
		});
	}

	static string ToMap(Session game)
	{
		game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
		return game.Run("click MainMenuUi/playButton", "frames 200", "screen");
	}

	static void WinLevelTwo(Session game)
	{
		// Mouse events go straight to the map's level 2 loader instead of a click on the button
		// path, and the popup shows level 2's mission text.
		Assert.Contains("missionLabel \"Destroy the items!\n15 Red Normal\"", game.Run("send CampaignMap/LevelButtonLoaderUnity2/levelButton OnMouseDown", "send CampaignMap/LevelButtonLoaderUnity2/levelButton OnMouseUp", "frames 30", "screen"));
		Assert.Contains("GameLogic", game.Run("click DifficultySelectorPopup/PlayButton", "frames 200", "screen"));
		Assert.Equal(2, The.level.Index);
		// The win is forced through GameLogic instead of being played.
		The.gameLogic.Win();
		// Polls in steps of 30 frames, at most 40 times, until the win is saved as completed; the
		// win popup is expected right after.
		for (int i = 0; i < 40 && !ProgressLogic.IsLevelCompleted(The.level); i++)
			game.Run("frames 30");
		Assert.Contains("WinLevelPopup", game.Run("frames 30", "screen"));
	}
}
