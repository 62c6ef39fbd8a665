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
			Assert.Equal(2, The.progress.SaveVersion);
		}, server, data);
		Assert.Contains("FirstCampaign", File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
		Assert.Contains("FirstCampaign", SavedOnServer(server));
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
			The.progress.SaveVersion = 0;
			The.progress.GetCampaignProgress(Campaign.FirstCampaign).levelProgress[1].MaxScores = 5000;
			Saves.SaveProgress();
		}, server, data);
		Session.Play(game =>
		{
			game.Run("frames 150");
			Assert.Equal(LevelStatus.Completed, ProgressLogic.GetLevelProgress(Campaign.FirstCampaign, 1).state);
			Assert.True(ProgressLogic.GetLevelProgress(Campaign.FirstCampaign, 2).IsUnlocked());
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
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 1);
			int last = The.campaigns.GetLevelCount(Campaign.FirstCampaign);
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
	public void WhereRealMoneyPurchasesAreOffAWinPaysTheEveryWinRubiesAndTheFirstWinTheOnceRubies()
	{
		Session.Play(game =>
		{
			Menu(game);
			LevelConfigAbstract first = The.campaigns.GetLevelByIndex(Campaign.FirstCampaign, 1, true);
			int rubies = Wealth.Get(WealthType.RUBIES);
			GlobalLogic.ApplyReward(first, true);
			Assert.Equal(rubies, Wealth.Get(WealthType.RUBIES));
			The.partnerSetup.currentPartnerConfig.realMoneyPurchaseDisabled = true;
			GlobalLogic.ApplyReward(first, true);
			Assert.Equal(rubies + 3, Wealth.Get(WealthType.RUBIES));
			GlobalLogic.ApplyReward(first);
			Assert.Equal(rubies + 4, Wealth.Get(WealthType.RUBIES));
			Assert.Contains("You get 1 [ruby] for every win!", game.Run("frames 30", "screen"));
		});
	}

	[Fact]
	public void FailuresAreCountedReportedAndEaseTheLevel()
	{
		GameServer server = Session.StartServer();
		Session.Play(game =>
		{
			Menu(game);
			The.config.flags.Add(Flag.DynamicDifficulty);
			LevelConfigAbstract level = The.levelAbstract = The.campaigns.GetLevelByIndex(Campaign.FirstCampaign, 1, true);
			level.dynamicDifficultyFailInterval = 2;
			level.dynamicDifficultyBonus = 0.5f;
			GlobalLogic.UpdateTimesFailed(LostCondition.MovesOut);
			Assert.Equal(20, GlobalLogic.GetLimitUsingDynamicDifficulty(level, 20));
			GlobalLogic.UpdateTimesFailed(LostCondition.ManualLost);
			GlobalLogic.UpdateTimesFailed(LostCondition.TimeOut);
			Assert.Equal(2, ProgressLogic.GetLevelProgress(Campaign.FirstCampaign, 1).TimesFailed);
			Assert.Equal(30, GlobalLogic.GetLimitUsingDynamicDifficulty(level, 20));
			game.Run("frames 30");
		}, server);
		Assert.Equal(3, server.Requests.Count(r => r.Key == "game/lvlFailed"));
		Assert.Contains("\"TimesFailed\":2", SavedOnServer(server));
		server.Stop();
	}

	static void StartLevel(Session game)
	{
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
			Assert.Equal(4, Wealth.Get(WealthType.LIVES));
			float left = Wealth.GetSecondsTillNextWealthUpdate(WealthType.LIVES);
			Assert.InRange(left, The.rubySetup.LifeIncomeDelay - 60, The.rubySetup.LifeIncomeDelay);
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
			Wealth.GiveEnchant(WealthType.UNLIMITED_LIVES, TimeSpan.FromSeconds(1));
			Wealth.GiveEnchant(WealthType.PREMIUM_ACCOUNT, TimeSpan.FromSeconds(1));
			Assert.True(Wealth.IsPremiumAccount());
			StartLevel(game);
			Assert.Equal(5, Wealth.Get(WealthType.LIVES));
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
			RewardHelper.Process(RewardType.RUBIES, 7, SpellKind.None, ArtifactKind.None, 0);
			RewardHelper.Process(RewardType.LIFE, 1, SpellKind.None, ArtifactKind.None, 0);
			RewardHelper.Process(RewardType.STARS, 4, SpellKind.None, ArtifactKind.None, 0);
			RewardHelper.Process(RewardType.GOLD, 100, SpellKind.None, ArtifactKind.None, 0);
			RewardHelper.Process(RewardType.BOOSTER, 2, SpellKind.Joker, ArtifactKind.None, 0);
			RewardHelper.Process(RewardType.ITEM, 1, SpellKind.None, ArtifactKind.RubyMultiplier, 0);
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
			Assert.Equal(4, The.progress.bonusStars);
			Assert.Equal(2, GlobalLogic.GetBoosterCount(SpellKind.Joker));
			Assert.True(Wealth.HasUnlimitedLives());
		}, server, data);
		Assert.Contains("bonusGold", SavedOnServer(server));
		server.Stop();
	}

	static object Bonuses(string method, params object[] args)
	{
		return typeof(Saves).Assembly.GetType("Bonuses").GetMethod(method).Invoke(null, args);
	}

	[Fact]
	public void TheRegistrationBonusIsGivenOnceAndTheDailyBonusOncePerDay()
	{
		Session.Play(game =>
		{
			Menu(game);
			The.partnerSetup.currentPartnerConfig.localWealth = true;
			Bonuses("GrantRegistrationBonusIfAvailable");
			Bonuses("GrantRegistrationBonusIfAvailable");
			Assert.Equal(30, Wealth.Get(WealthType.RUBIES));
			Bonuses("GrantChainedBonusIfAvailable");
			Bonuses("GrantChainedBonusIfAvailable");
			game.Run("frames 30");
			Assert.Equal(32, Wealth.Get(WealthType.RUBIES));
		});
	}

	[Fact]
	public void AGiftCardAndAnInviteMilestoneGiveTheirRewardsOnce()
	{
		GameServer server = Session.StartServer("ServerFolder");
		Session.Play(game =>
		{
			Menu(game);
			Integration.ActivateGiftCard("MEGA");
			game.Run("frames 30");
			Integration.ActivateGiftCard("MEGA");
			game.Run("frames 30");
			Assert.Equal(3, GlobalLogic.GetBoosterCount(SpellKind.Mega));
			FriendEventConfig config = FriendEventSetup.GetEventConfig(BonusKind.Event10);
			for (int i = 0; i < 9; i++)
				The.progress.InvitedFriends["f" + i] = new FriendInvitation();
			Saves.ReceiveReward(config, BonusKind.Event10);
			Assert.False(Wealth.HasUnlimitedLives());
			The.progress.InvitedFriends["f9"] = new FriendInvitation();
			Saves.ReceiveReward(config, BonusKind.Event10);
			DateTime until = Wealth.GetEnchantExpiration(WealthType.UNLIMITED_LIVES).Value;
			Assert.InRange((until - DateTime.Now).TotalHours, 2.9, 3);
			Saves.ReceiveReward(config, BonusKind.Event10);
			Assert.Equal(until, Wealth.GetEnchantExpiration(WealthType.UNLIMITED_LIVES).Value);
		}, server);
		server.Stop();
	}

	[Fact]
	public void BoostersAreBoughtWithRubiesSpentAndNotBoughtWithoutRubies()
	{
		Session.Play(game =>
		{
			Menu(game);
			BuySpellPopup.ShowPopup(SpellKind.Shuffle, false, true, true, true);
			System.IO.TextWriter output = System.Console.Out;
			System.IO.StringWriter log = new System.IO.StringWriter();
			System.Console.SetOut(log);
			Assert.Equal("", game.Run("frames 10", "click BuySpellPopup/BuyButton"));
			System.Console.SetOut(output);
			int price = The.rubySetup.GetBoosterPrice(SpellKind.Shuffle);
			Assert.Contains("startRubies=20 deltaRubies=" + price + " finalRubies=" + (20 - price), log.ToString());
			Assert.Equal(20 - price, Wealth.Get(WealthType.RUBIES));
			Assert.Equal(The.rubySetup.GetBoosterCount(SpellKind.Shuffle), GlobalLogic.GetBoosterCount(SpellKind.Shuffle));
			GlobalLogic.AddBoosterCount(SpellKind.Shuffle, -1);
			Assert.Equal(0, GlobalLogic.GetBoosterCount(SpellKind.Shuffle));
			Wealth.Set(WealthType.RUBIES, price - 1);
			BuySpellPopup.ShowPopup(SpellKind.Shuffle, false, true, true, true);
			Assert.Equal("", game.Run("frames 10", "click BuySpellPopup/BuyButton"));
			Assert.Equal(price - 1, Wealth.Get(WealthType.RUBIES));
			Assert.Equal(0, GlobalLogic.GetBoosterCount(SpellKind.Shuffle));
		});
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
