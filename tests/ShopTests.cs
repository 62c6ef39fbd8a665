/*
 * Drives the game through purchases and ads, each test in a fresh run through Session.Play. Menu
 * clicks through the user agreement, Shop reaches a shop counter, and setting Unibiller.answerPaid
 * turns the store's answer from a cancellation into a paid purchase. Tests that pass their own
 * server stop it themselves, then read its recorded Requests and Accounts, using Received to look
 * for a wealth report. A new player starts with 20 rubies, so each credited pack shows up as 20
 * plus its size. The bodies capture nothing, so partner-dependent checks read the partner back
 * from The.partnerSetup instead of from the test argument.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Keyed by the --partner value. The text before the space is the payment service type the game
	/// should create, and the text after it is the server path its sign-in calls. Entries without a
	/// space have no sign-in path: Split(' ')[1] is only taken for PlaystoreAndroid and Kakao, and
	/// for the others the whole value is the type name.
	/// </summary>
	static readonly System.Collections.Generic.Dictionary<string, string> services = new System.Collections.Generic.Dictionary<string, string>
	{
		{ "PlaystoreAndroid", "AndroidPlayStore account/googleadid" }, { "Kakao", "KakaoPaymentServiceUnity account/deviceauth" },
		{ "KakaoUnauthorized", "KakaoAndroidPlayStoreUnauthorized" }, { "Amazon", "AmazonPaymentService" }, { "Nopay", "NopayPaymentService" }, { "Xiaomi", "XiaomiPaymentService" }
	};

	/// <summary>
	/// Returns the concatenated output of the three commands: 400 frames of start-up, accepting the
	/// agreement, then 60 frames on the main menu. One test appends a later screen to this output
	/// when looking for the play button.
	/// </summary>
	static string Menu(Session game)
	{
		return game.Run("frames 400", "click UserAgreementPopup/AcceptButton", "frames 60");
	}

	// Opens the shop from the map's counter (Ruby: the ruby packs, Gold: the exchange), going to the map first where needed.
	static void Shop(Session game, string counter)
	{
		// A counter that can be found means the map is already on screen. Otherwise the first
		// level is marked completed and play is pressed, which is how these tests reach the map,
		// and 200 frames let it load.
		if (UnityEngine.GameObject.Find(counter + "Counter") == null)
		{
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
			game.Run("click MainMenuUi/playButton", "frames 200");
		}
		game.Run("click " + counter + "Counter/Button");
	}

	static bool Received(GameServer server, string path, string text)
	{
		// Requests holds pairs of request path and body. A match needs the exact path and the text
		// anywhere in the body, for example path wealth with "txType":"PurchaseRubies".
		return server.Requests.Any(r => r.Key == path && r.Value.Contains(text));
	}

	[Theory]
	[InlineData("PlaystoreAndroid")]
	[InlineData("Kakao")]
	public void ThePartnersPaymentServiceIsCreatedAndSignsInWithTheServer(string partner)
	{
		// The test creates the server itself so it can read Requests and Accounts after Play,
		// which only stops servers it started on its own.
		GameServer server = Session.StartServer();
		Session.Play(game =>
		{
			Menu(game);
			// The expected type is the part of the entry before the space, looked up by the
			// partner the running game reports.
			Assert.Equal(services[The.partnerSetup.partner.ToString()].Split(' ')[0], The.paymentService.GetType().Name);
		}, server, null, "--partner", partner);
		server.Stop();
		// The partner's sign-in path, the part after the space, must be among the requests, and
		// the sign-in must leave exactly one account.
		Assert.Contains(server.Requests, r => r.Key == services[partner].Split(' ')[1]);
		Assert.Single(server.Accounts);
	}

	[Theory]
	[InlineData("PlaystoreAndroid")]
	[InlineData("Kakao")]
	[InlineData("Amazon")]
	public void ARubyPackCancelledLeavesTheBalanceAndShowsTheErrorAndAPaidOneCreditsIt(string partner)
	{
		GameServer server = Session.StartServer();
		Session.Play(game =>
		{
			Menu(game);
			Assert.Equal(services[The.partnerSetup.partner.ToString()].Split(' ')[0], The.paymentService.GetType().Name);
			Shop(game, "Ruby");
			Assert.Contains("purchase_25_rubies_playstore \"25 [ruby]  0.99 €\"", game.Run("frames 10", "screen"));
			// answerPaid is still unset, so the store cancels: the error shows and the balance
			// stays at the starting 20.
			string cancelled = game.Run("click BuyScreenNew/purchase_25_rubies_playstore", "frames 10", "screen");
			Assert.Contains("The purchase was cancelled", cancelled);
			Assert.Contains("RubiesLabel \"20 [ruby]\"", cancelled);
			Unibiller.answerPaid = true;
			// Now paid, so the balance is 20 + 25 = 45, both on the label and in Wealth.
			Assert.Contains("RubiesLabel \"45 [ruby]\"", game.Run("click BuyScreenNew/purchase_25_rubies_playstore", "frames 60", "screen"));
			Assert.Equal(45, Wealth.Get(WealthType.RUBIES));
		}, server, null, "--partner", partner);
		server.Stop();
		// The server report, with delta 25 and balance 45, is checked only for partners whose
		// entry names a sign-in path, so Amazon is skipped.
		if (services[partner].Contains(' '))
			Assert.True(Received(server, "wealth", "\"delta\":25,\"balance\":45,\"txType\":\"PurchaseRubies\""));
	}

	[Theory]
	[InlineData("Nopay")]
	[InlineData("Xiaomi")]
	public void StoresWithoutBillingCreditNothing(string partner)
	{
		GameServer server = Session.StartServer();
		Session.Play(game =>
		{
			Menu(game);
			// These entries contain no space, so the whole value is compared with the type name.
			Assert.Equal(services[The.partnerSetup.partner.ToString()], The.paymentService.GetType().Name);
			Unibiller.answerPaid = true;
			Shop(game, "Ruby");
			// Even with answerPaid set, the balance stays at 20, and after the run no
			// PurchaseRubies report is found.
			Assert.Contains("RubiesLabel \"20 [ruby]\"", game.Run("frames 10", "click BuyScreenNew/purchase_25_rubies_playstore", "frames 60", "screen"));
		}, server, null, "--partner", partner);
		server.Stop();
		Assert.False(Received(server, "wealth", "PurchaseRubies"));
	}

	[Fact]
	public void ARubyMultiplierArtifactMultipliesAPackPaidInTheMapsShop()
	{
		Session.Play(game =>
		{
			Menu(game);
			// With the artifact added, the 55-ruby pack is credited twice over: 20 + 2 × 55 = 130.
			ProgressLogic.AddArtifact(ArtifactKind.RubyMultiplier, 3600, 2);
			Unibiller.answerPaid = true;
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
			// The map's shop button is driven by sending it messages directly, in this order:
			// invisible, visible, then mouse down.
			game.Run("click MainMenuUi/playButton", "frames 200", "send CampaignMap/ShopButtonWorldMap OnBecameInvisible", "send CampaignMap/ShopButtonWorldMap OnBecameVisible",
				"send CampaignMap/ShopButtonWorldMap OnMouseDown");
			game.Run("frames 10", "click BuyScreenNew/purchase_55_rubies_playstore", "frames 10");
			Assert.Equal(130, Wealth.Get(WealthType.RUBIES));
		});
	}

	[Fact]
	public void ASignInRefusedForTooManyDevicesIsNotRetriedAndThePlayerPlaysOffline()
	{
		GameServer server = Session.StartServer();
		// The server is set to refuse the sign-in with this error.
		server.SignInError = "TooManyDevices";
		Session.Play(game =>
		{
			Assert.Contains("playButton", Menu(game) + game.Run("frames 300", "screen"));
			Assert.Equal(20, Wealth.Get(WealthType.RUBIES));
		}, server, null, "--partner", "Kakao");
		server.Stop();
		// Exactly one deviceauth request shows the refused sign-in was not retried, and no account
		// was created.
		Assert.Single(server.Requests, r => r.Key == "account/deviceauth");
		Assert.Empty(server.Accounts);
	}

	[Fact]
	public void AnExchangeBeyondTheBalanceBuysTheCheapestSufficientPackThenExchangesRubiesForGoldAndStars()
	{
		GameServer server = Session.StartServer();
		Session.Play(game =>
		{
			Menu(game);
			Unibiller.answerPaid = true;
			Shop(game, "Gold");
			// At 20 rubies the 1000-ruby gold pack can't be paid, so this click buys a ruby pack
			// instead: 1520 - 20 = 1500 credited, and still no gold.
			game.Run("frames 10", "click BuyGoldBigScreenNew/Pack1000", "frames 10");
			Assert.Equal(1520, Wealth.Get(WealthType.RUBIES));
			Assert.Equal(0, The.progress.GetCurrentGold());
			// The second click spends 1000 rubies for 1250000 gold, leaving 520. Stars2 then costs
			// 10 (520 - 10 = 510) for 2 bonus stars.
			Assert.Contains("GoldLabel \"1250000 [gold]\"", game.Run("click BuyGoldBigScreenNew/Pack1000", "frames 10", "screen"));
			game.Run("click BuyGoldBigScreenNew/Stars2", "frames 60");
			Assert.Equal(510, Wealth.Get(WealthType.RUBIES));
			Assert.Equal(2, The.progress.bonusStars);
		}, server);
		server.Stop();
		Assert.True(Received(server, "wealth", "\"delta\":-1000,\"balance\":520,\"txType\":\"ConvertRubiesToGold\""));
	}

	[Fact]
	public void RubiesTheServerHoldsArePulledIntoTheGame()
	{
		GameServer server = Session.StartServer();
		// Sharing the data folder makes the second Play a restart of the same install. Between
		// runs, the single account the first run created is given 300 rubies on the server, and
		// 150 frames into the restart the game holds exactly that.
		string data = System.IO.Directory.CreateTempSubdirectory("candy").FullName;
		Session.Play(game => Menu(game), server, data);
		server.Accounts.Values.Single().wealth["RUBIES"] = 300;
		Session.Play(game =>
		{
			game.Run("frames 150");
			Assert.Equal(300, Wealth.Get(WealthType.RUBIES));
		}, server, data);
		server.Stop();
	}

	[Fact]
	public void ASaleEventOfferedOnALossSellsTheBiggerPackAtTheSmallerPacksPrice()
	{
		GameServer server = Session.StartServer("ServerFolder");
		Session.Play(game =>
		{
			Menu(game);
			// Triggering the loss zone starts an offer with time left. During it the 120-ruby pack
			// carries the 0.99 € price the 25-ruby pack shows otherwise, and paying credits 20 +
			// 120 = 140.
			SpecialSaleManager.Trigger(SpecialSaleZone.LOSE);
			Assert.True(SpecialSaleManager.SyncSpecialOfferDuration() > 0);
			Assert.Contains("purchase_120_rubies_playstore \"120 [ruby]  0.99 €\"", game.Run("frames 10", "screen"));
			Unibiller.answerPaid = true;
			game.Run("click BuyScreenNew/purchase_120_rubies_playstore", "frames 60");
			Assert.Equal(140, Wealth.Get(WealthType.RUBIES));
		}, server);
		server.Stop();
	}

	[Fact]
	public void BuyingNoAdsOrPremiumInThePremiumPopupTurnsAdsOffOnlyWhenPaid()
	{
		Session.Play(game =>
		{
			Menu(game);
			game.Run("click MainMenuUi/RemoveAdsButton");
			Assert.Contains("NoAdsPrice \"", game.Run("frames 10", "screen"));
			// The first NoAds purchase is cancelled, so fullscreen ads stay on; the SmallItemPopup
			// shown then is closed with its first button.
			Assert.Contains("The purchase was cancelled", game.Run("click PremiumPopup/NoAdsButton", "frames 10", "screen"));
			Assert.True(ZenmerexHelper.NeedShowFullscreenAd());
			game.Run("click SmallItemPopup/FirstButton", "frames 10");
			Unibiller.answerPaid = true;
			game.Run("click MainMenuUi/RemoveAdsButton");
			// A paid NoAds turns fullscreen ads off without making the account premium. Only the
			// Premium button does that, and it also announces 50 rubies.
			game.Run("frames 10", "click PremiumPopup/NoAdsButton", "frames 30");
			Assert.False(ZenmerexHelper.NeedShowFullscreenAd());
			Assert.False(Wealth.IsPremiumAccount());
			game.Run("click MainMenuUi/RemoveAdsButton");
			Assert.Contains("You got 50 [ruby]!", game.Run("frames 10", "click PremiumPopup/PremiumButton", "frames 10", "screen"));
			Assert.True(Wealth.IsPremiumAccount());
		});
	}

	[Fact]
	public void OnAFirstStartTheHouseAdInterstitialOnlyChecksTheInstallAndClosesAndAnAdvertisedAppNotInstalledEarnsNothing()
	{
		Session.Play(game =>
		{
			// On a first start the house-ad interstitial is on screen after one frame and has
			// already set vginstsecondtime to 1. Sixty frames later it has closed.
			Assert.Contains("VgInterstitialNGUI", game.Run("frames 1", "screen"));
			Assert.Equal(1, Prefs.GetInt(PrefsKind.vginstsecondtime, 0));
			Assert.DoesNotContain("VgInterstitialNGUI", game.Run("frames 60", "screen"));
			// Another app's ad is marked as displayed with a reward of 5 and its banner as shown.
			// That app is not installed, so vgBannerGiven stays 0 and the rubies stay at 20.
			VgHouseAdsManager.AdsDisplayedFor(new HouseAdInfo { packageName = "com.example.other", reward = 5 });
			UnityEngine.PlayerPrefs.SetInt("vgBannerShown" + "com.example.other", 1);
			Menu(game);
			Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt("vgBannerGiven" + "com.example.other", 0));
			Assert.Equal(20, Wealth.Get(WealthType.RUBIES));
		});
	}

	[Fact]
	public void AfterAFacebookSignInARubyPackIsBoughtThroughTheStoreServiceItWraps()
	{
		GameServer server = Session.StartServer();
		Session.Play(game =>
		{
			Menu(game);
			// After the Facebook sign-in the payment service reports Facebook as the partner. The
			// pack still goes through and reaches the server as a 25-ruby purchase with balance
			// 45.
			game.Run("click MainMenuUi/fbLoginButton", "frames 100");
			Assert.Equal(PartnerKind.Facebook, The.paymentService.GetCurrentPartnerKind());
			Unibiller.answerPaid = true;
			Shop(game, "Ruby");
			Assert.Contains("RubiesLabel \"45 [ruby]\"", game.Run("frames 10", "click BuyScreenNew/purchase_25_rubies_playstore", "frames 60", "screen"));
		}, server);
		server.Stop();
		Assert.True(Received(server, "wealth", "\"delta\":25,\"balance\":45,\"txType\":\"PurchaseRubies\""));
	}

	[Fact]
	public void TheLevelPopupAsksAdMobForABannerAndUnityAdsForVideosAndNeitherHasAnAd()
	{
		// Console.Out is swapped around the whole Play and restored in finally even if Play
		// throws. The game's output reaches this writer because Context loads only the game's own
		// assemblies and leaves System.Console to the default context.
		System.IO.StringWriter output = new System.IO.StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		System.Console.SetOut(output);
		try
		{
			Session.Play(game =>
			{
				Menu(game);
				ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
				game.Run("click MainMenuUi/playButton", "frames 200", "click WorldMap/worldMapSimpleScript/levelButtonParent/LevelButton1-2", "frames 30");
			});
		}
		finally
		{
			System.Console.SetOut(console);
		}
		// Both checks only look for the two services' log lines, each saying it had nothing to
		// show.
		Assert.Contains("AdMob: no banner filled for ", output.ToString());
		Assert.Contains("Unity Ads: initialized for match3; no ads available", output.ToString());
	}

	[Fact]
	public void TheLifeCounterOffersVipToAPlayerWithoutItAndOnceVipUnlimitedLives()
	{
		Session.Play(game =>
		{
			Menu(game);
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
			// Without VIP, the life counter opens LifeAndPremiumPopup and not LifePopup.
			string shown = game.Run("click MainMenuUi/playButton", "frames 200", "click LifeCounter/Button", "frames 30", "screen");
			Assert.Contains("LifeAndPremiumPopup", shown);
			Assert.DoesNotContain("LifePopup", shown);
			Unibiller.answerPaid = true;
			// Paying for VIP and confirming in SmallItemPopup makes the account premium. After
			// that the counter opens LifePopup, whose unlimited button grants unlimited lives.
			game.Run("click LifeAndPremiumPopup/VipButton", "frames 30", "click SmallItemPopup/FirstButton", "frames 30");
			Assert.True(Wealth.IsPremiumAccount());
			shown = game.Run("click LifeCounter/Button", "frames 30", "screen");
			Assert.Contains("LifePopup", shown);
			Assert.Contains("unlimitedButton", shown);
			game.Run("click LifePopup/unlimitedButton", "frames 30");
			Assert.True(Wealth.HasUnlimitedLives());
		});
	}
}
