/*
 * Checks player progress and wealth across restarts: default saves, broken local saves recovered
 * from the server, migration of old saves, wins, failures, lives, timed enchants, rewards, the
 * daily bonus, gift cards and account reset. Most tests run two sessions on one data folder and
 * server, writing state in the first and reading it back in the second, so the second session
 * skips the agreement and only waits for startup. SavedOnServer reads the save JSON of the
 * server's only account, after the session, to check what was uploaded.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class ProgressTests
{
	static void Menu(Session game)
	{
		game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
	}

	static string SavedOnServer(GameServer server)
	{
		// Single fails unless the server holds exactly one account, so these tests seed no other
		// accounts.
		return server.Accounts.Values.Single().save["data"].ToString();
	}

	[Fact]
	public void NewPlayerGetsTheDefaultSaveKeptLocallyAndOnTheServer()
	{
		GameServer server = Session.StartServer();
		string data = Directory.CreateTempSubdirectory("candy").FullName;
		Session.Play(game =>
		{
			Menu(game);
			Assert.True(ProgressLogic.GetLevelProgress(Campaign.FirstCampaign, 1).IsUnlocked());
			Assert.False(ProgressLogic.IsLevelUnlocked(The.campaigns.GetLevelByIndex(Campaign.FirstCampaign, 2, true)));
			// A new save starts at save version 2, the same version migration ends at below.
			Assert.Equal(2, The.progress.SaveVersion);
		}, server, data);
		Assert.Contains("FirstCampaign", File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
		Assert.Contains("FirstCampaign", SavedOnServer(server));
		server.Stop();
	}

	[Fact]
	public void ACutOffLocalSaveIsReportedAndTheServersSaveLoadsAndStays()
	{
		GameServer server = Session.StartServer();
		string data = Directory.CreateTempSubdirectory("candy").FullName;
		Session.Play(game =>
		{
			Menu(game);
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 3100);
			game.Run("frames 30");
		}, server, data);
		string prefs = Path.Combine(data, "PlayerPrefs.json");
		System.Text.Json.Nodes.JsonObject values = (System.Text.Json.Nodes.JsonObject)System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(prefs));
		// Keeps only the first 40 characters of the stored progress, so it cannot be read on the
		// next start.
		values["Progress"] = ((string)values["Progress"]).Substring(0, 40);
		File.WriteAllText(prefs, values.ToJsonString());
		Session.Play(game =>
		{
			// The game logs the broken local save and loads the server's copy, keeping the 3100
			// score.
			Assert.Contains("local save is broken", game.Log("frames 150"));
			Assert.Equal(3100, ProgressLogic.GetLevelScores(Campaign.FirstCampaign, 1));
		}, server, data);
		Assert.Contains("3100", SavedOnServer(server));
		server.Stop();
	}

	[Fact]
	public void AnOldSaveLoadsAndMigratesOnTheNextStart()
	{
		GameServer server = Session.StartServer();
		string data = Directory.CreateTempSubdirectory("candy").FullName;
		Session.Play(game =>
		{
			Menu(game);
			// Version 0 and scores set without completion states mimic an old save format for the
			// next start to migrate.
			The.progress.SaveVersion = 0;
			The.progress.GetCampaignProgress(Campaign.FirstCampaign).levelProgress[1].MaxScores = 5000;
			// Also scores the campaign's last level, whose completion unlocks the second campaign
			// after migration.
			The.progress.GetCampaignProgress(Campaign.FirstCampaign).levelProgress[The.campaigns.GetLevelCount(Campaign.FirstCampaign)] = new LevelProgress { MaxScores = 5000 };
			Assert.False(The.progress.ProgressByCampaign.ContainsKey(Campaign.SecondCampaign));
			Saves.SaveProgress();
		}, server, data);
		Session.Play(game =>
		{
			game.Run("frames 150");
			// Migration turns scored levels into completed ones, unlocks the next level and the
			// next campaign, and raises the version to 2.
			Assert.Equal(LevelStatus.Completed, ProgressLogic.GetLevelProgress(Campaign.FirstCampaign, 1).state);
			Assert.True(ProgressLogic.GetLevelProgress(Campaign.FirstCampaign, 2).IsUnlocked());
			Assert.True(ProgressLogic.GetLevelProgress(Campaign.SecondCampaign, 1).IsUnlocked());
			Assert.Equal(2, The.progress.SaveVersion);
		}, server, data);
		server.Stop();
	}

	[Fact]
	public void AWinKeepsStarsAndScoreUnlocksTheNextLevelAndCampaignAndTheNextStartReadsItBack()
	{
		GameServer server = Session.StartServer();
		string data = Directory.CreateTempSubdirectory("candy").FullName;
		Session.Play(game =>
		{
			Menu(game);
			LevelConfigAbstract first = The.campaigns.GetLevelByIndex(Campaign.FirstCampaign, 1, true);
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, first.GetNeededScoreFor(2));
			// A later lower score does not replace the best one: stars and score stay those of the
			// two-star score.
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 1);
			int last = The.campaigns.GetLevelCount(Campaign.FirstCampaign);
			// Completing the last level, even with score 0, unlocks the second campaign.
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, last, 0);
			game.Run("frames 30");
		}, server, data);
		Session.Play(game =>
		{
			game.Run("frames 150");
			LevelConfigAbstract first = The.campaigns.GetLevelByIndex(Campaign.FirstCampaign, 1, true);
			Assert.Equal(2, ProgressLogic.GetStars(first));
			Assert.Equal(first.GetNeededScoreFor(2), ProgressLogic.GetLevelScores(Campaign.FirstCampaign, 1));
			Assert.True(ProgressLogic.GetLevelProgress(Campaign.FirstCampaign, 2).IsUnlocked());
			Assert.True(ProgressLogic.IsCampaignUnlocked(Campaign.SecondCampaign));
			Assert.True(ProgressLogic.GetLevelProgress(Campaign.SecondCampaign, 1).IsUnlocked());
		}, server, data);
		Assert.Contains("SecondCampaign", SavedOnServer(server));
		server.Stop();
	}

	[Fact]
	public void WithNopayTheFirstWinOfALevelPaysTheOnceAndTheEveryWinRubies()
	{
		Session.Play(game =>
		{
			game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60", "click MainMenuUi/playButton", "frames 190");
			// Plays up to 20 moves found in the screen dump until the level ends; each move is two
			// taps, on the cells at m[0],m[1] and m[2],m[3].
			for (int i = 0; i < 20 && !The.gameLogic.gameEnded; i++)
			{
				int[] m = GameplayTests.FindMove(game.Run("screen"), true);
				GameplayTests.Tap(game, m[0], m[1]);
				GameplayTests.Tap(game, m[2], m[3]);
				game.Run("frames 60");
			}
			Assert.Contains("Text \"You got 2 [ruby]!\"", game.Run("frames 400", "screen"));
			// The starting 20 rubies grow to 23 on the first win, though the popup names only 2.
			Assert.Equal(23, Wealth.Get(WealthType.RUBIES));
		}, null, null, "--partner", "Nopay");
	}

	[Fact]
	public void FailuresAreCountedReportedAndEaseTheLevel()
	{
		GameServer server = Session.StartServer();
		Session.Play(game =>
		{
			game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
			// Reaches level 2-3, which has a stars gate unlocked on the next line before play.
			MapFlowTests.CompleteAllBut(Campaign.SecondCampaign, 3);
			game.Run("click MainMenuUi/playButton", "frames 200", "click WorldMap/worldMapSimpleScript/levelButtonParent/LevelButton2-3", "frames 30");
			game.Run("click DifficultySelectorPopup/LevelRequirementsButtonStars/UnlockButton", "frames 30", "click DifficultySelectorPopup/PlayButton", "frames 200");
			for (int i = 0; i < 2; i++)
			{
				// Each try starts with 120 seconds; 3700 frames let the timer run out until the
				// extra-time offer appears.
				Assert.Equal(120f, (float)The.gameLogic.TimeLimit);
				Assert.Contains("NameLabel \"Extra time\"", game.Run("frames 3700", "screen"));
				// Refusing extra time loses the level; the lose popup's play button leads back to
				// the level popup and a new start.
				game.Run("click BuySpellPopup/CloseButton", "frames 200", "click LoseLevelPopup/PlayButton", "frames 200", "click DifficultySelectorPopup/PlayButton", "frames 200");
			}
			Assert.Equal(2, ProgressLogic.GetLevelProgress(Campaign.SecondCampaign, 3).TimesFailed);
			// After two failures the level gives 150 seconds instead of 120, and each failure was
			// sent to the server.
			Assert.Equal(150f, (float)The.gameLogic.TimeLimit);
		}, server);
		Assert.Equal(2, server.Requests.Count(r => r.Key == "game/lvlFailed"));
		Assert.Contains("\"TimesFailed\":2", SavedOnServer(server));
		server.Stop();
	}

	[Fact]
	public void AGivenUpLevelIsReportedButNotCountedAsAFailure()
	{
		GameServer server = Session.StartServer();
		Session.Play(game =>
		{
			Menu(game);
			// Restarting from the pause menu ends the game as a manual loss.
			game.Run("click MainMenuUi/playButton", "frames 200", "click GameGui/topPanel/pauseButton", "frames 20", "click LevelPausePopup/RestartButton", "frames 60");
			Assert.True(The.gameLogic.gameEnded);
			Assert.Equal(0, ProgressLogic.GetLevelProgress(Campaign.FirstCampaign, 1).TimesFailed);
		}, server);
		// The server is stopped before the request check, so every request of the session has
		// arrived.
		server.Stop();
		Assert.Single(server.Requests, r => r.Key == "game/lvlFailed" && r.Value.Contains("\"condition\":\"ManualLost\""));
	}

	static void StartLevel(Session game)
	{
		// Loads level 1 directly, skipping the map, and checks that GameLogic exists after 120
		// frames.
		The.scenesLogic.LoadLevel(The.campaigns.GetLevelByIndex(Campaign.FirstCampaign, 1, true));
		game.Run("frames 120");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<GameLogic>());
	}

	[Fact]
	public void ALevelStartSpendsALifeAndLivesRefillWhenTheCountdownEnds()
	{
		GameServer server = Session.StartServer();
		string data = Directory.CreateTempSubdirectory("candy").FullName;
		Session.Play(game =>
		{
			Menu(game);
			StartLevel(game);
			// Starting the level spends one of 5 lives, and the refill countdown starts at most a
			// minute below the full delay.
			Assert.Equal(4, Wealth.Get(WealthType.LIVES));
			float left = Wealth.GetSecondsTillNextWealthUpdate(WealthType.LIVES);
			Assert.InRange(left, The.rubySetup.LifeIncomeDelay - 60, The.rubySetup.LifeIncomeDelay);
			// Setting the next income a second in the past and saving makes the next start refill
			// the life and report no countdown.
			Wealth.playerWealth.nextIncome[WealthType.LIVES] = Utils.UnixTimeMillis() - 1000;
			Wealth.SaveCurrentState();
		}, server, data);
		Session.Play(game =>
		{
			game.Run("frames 150");
			Assert.Equal(5, Wealth.Get(WealthType.LIVES));
			Assert.Equal(0, Wealth.GetSecondsTillNextWealthUpdate(WealthType.LIVES));
		}, server, data);
		server.Stop();
	}

	[Fact]
	public void UnlimitedLivesAndPremiumLastUntilTheirTimeIsUp()
	{
		Session.Play(game =>
		{
			Menu(game);
			// Both enchants last one second; the level start does not spend a life while lives are
			// unlimited.
			Wealth.GiveEnchant(WealthType.UNLIMITED_LIVES, TimeSpan.FromSeconds(1));
			Wealth.GiveEnchant(WealthType.PREMIUM_ACCOUNT, TimeSpan.FromSeconds(1));
			Assert.True(Wealth.IsPremiumAccount());
			StartLevel(game);
			Assert.Equal(5, Wealth.Get(WealthType.LIVES));
			// Sleeping 1.1 seconds goes past the one-second enchants, so both report expired.
			System.Threading.Thread.Sleep(1100);
			Assert.False(Wealth.HasUnlimitedLives());
			Assert.False(Wealth.IsPremiumAccount());
			Wealth.Set(WealthType.LIVES, 0);
			Assert.False(Wealth.IsLivesOk());
		});
	}

	[Fact]
	public void RewardsOfEveryKindAreGivenAndTheStarsAreSaved()
	{
		GameServer server = Session.StartServer();
		string data = Directory.CreateTempSubdirectory("candy").FullName;
		Session.Play(game =>
		{
			Menu(game);
			Wealth.Set(WealthType.LIVES, 2);
			// Starting from 20 rubies, 7 more give 27; lives go from 2 to 3.
			RewardHelper.Process(RewardType.RUBIES, 7, SpellKind.None, ArtifactKind.None, 0);
			RewardHelper.Process(RewardType.LIFE, 1, SpellKind.None, ArtifactKind.None, 0);
			RewardHelper.Process(RewardType.STARS, 4, SpellKind.None, ArtifactKind.None, 0);
			RewardHelper.Process(RewardType.GOLD, 100, SpellKind.None, ArtifactKind.None, 0);
			RewardHelper.Process(RewardType.BOOSTER, 2, SpellKind.Joker, ArtifactKind.None, 0);
			RewardHelper.Process(RewardType.ITEM, 1, SpellKind.None, ArtifactKind.RubyMultiplier, 0);
			// The last argument, 3, gives unlimited lives for about three hours, checked between
			// 2.9 and 3 hours.
			RewardHelper.Process(RewardType.UNLIMITED_LIVES, 1, SpellKind.None, ArtifactKind.None, 3);
			Assert.Equal(27, Wealth.Get(WealthType.RUBIES));
			Assert.Equal(3, Wealth.Get(WealthType.LIVES));
			Assert.Equal(2, GlobalLogic.GetBoosterCount(SpellKind.Joker));
			Assert.True(ProgressLogic.HasArtifact(ArtifactKind.RubyMultiplier));
			Assert.InRange((Wealth.GetEnchantExpiration(WealthType.UNLIMITED_LIVES).Value - DateTime.Now).TotalHours, 2.9, 3);
			game.Run("frames 30");
		}, server, data);
		Session.Play(game =>
		{
			game.Run("frames 150");
			// Stars from the reward are saved as bonus stars and read back on the next start,
			// along with the boosters.
			Assert.Equal(4, The.progress.bonusStars);
			Assert.Equal(2, GlobalLogic.GetBoosterCount(SpellKind.Joker));
			Assert.True(Wealth.HasUnlimitedLives());
		}, server, data);
		Assert.Contains("bonusGold", SavedOnServer(server));
		server.Stop();
	}

	[Fact]
	public void WithNopayAFacebookSignInGrantsTheDailyBonusOncePerDay()
	{
		GameServer server = Session.StartServer();
		string data = Directory.CreateTempSubdirectory("candy").FullName;
		Session.Play(game =>
		{
			Menu(game);
			// The first Facebook sign-in under Nopay shows day 1 of the daily bonus and adds 2
			// rubies to the starting 20.
			Assert.Contains("DailyBonusPopup\n  Header \"Daily bonus\"\n  Text \"Day 1: 2 [ruby]\"", game.Run("click MainMenuUi/fbLoginButton", "frames 100", "screen"));
			Assert.Equal(22, Wealth.Get(WealthType.RUBIES));
		}, server, data, "--partner", "Nopay");
		Session.Play(game =>
		{
			// A second sign-in on the same day shows no bonus and the rubies stay at 22.
			Assert.DoesNotContain("DailyBonusPopup", game.Run("frames 150", "click MainMenuUi/fbLoginButton", "frames 100", "screen"));
			Assert.Equal(22, Wealth.Get(WealthType.RUBIES));
		}, server, data, "--partner", "Nopay");
		server.Stop();
	}

	[Fact]
	public void AGiftCardCodeEnteredTwiceGivesItsRewardOnce()
	{
		GameServer server = Session.StartServer("ServerFolder");
		Session.Play(game =>
		{
			Menu(game);
			// Types the code MEGA into the gift card popup and activates it; the same script runs
			// twice.
			string[] card = { "click MainMenuUi/giftCardButton", "frames 20", "click GiftCardPopup/message", "type MEGA", "frames 2", "click GiftCardPopup/ActivateButton", "frames 60", "screen" };
			Assert.Contains("Text \"3 Mega candy\"", game.Run(card));
			game.Run("click SmallItemPopup/FirstButton", "frames 20");
			// The second activation shows no reward popup, and the booster count stays at 3.
			Assert.DoesNotContain("SmallItemPopup", game.Run(card));
			Assert.Equal(3, GlobalLogic.GetBoosterCount(SpellKind.Mega));
		}, server);
		server.Stop();
	}

	[Fact]
	public void AResetGivesTheDefaultSaveLocallyAndOnTheServer()
	{
		GameServer server = Session.StartServer();
		string data = Directory.CreateTempSubdirectory("candy").FullName;
		Session.Play(game =>
		{
			Menu(game);
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
			GlobalLogic.AddBoosterCount(SpellKind.Joker, 2);
			// The reset clears progress and boosters locally and on the server, so the next start
			// shows a fresh save.
			Saves.ResetAccount();
			game.Run("frames 30");
		}, server, data);
		Assert.DoesNotContain("Completed", SavedOnServer(server));
		Session.Play(game =>
		{
			game.Run("frames 150");
			Assert.Equal(0, ProgressLogic.GetTotalCompletedLevelsCount(The.progress));
			Assert.True(ProgressLogic.GetLevelProgress(Campaign.FirstCampaign, 1).IsUnlocked());
			Assert.Equal(0, GlobalLogic.GetBoosterCount(SpellKind.Joker));
		}, server, data);
		server.Stop();
	}
}
