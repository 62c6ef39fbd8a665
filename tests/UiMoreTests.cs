using System;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class UiMoreTests
{
	static void Menu(Session game)
	{
		game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
	}

	static T Widget<T>(string name, params Type[] parts) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type part in parts)
			go.AddComponent(part);
		return go.AddComponent<T>();
	}

	internal static T Child<T>(Component parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void MapCountersShowLivesStarsAndMailFollowAnAcceptedLifeAndOpenTheirPopups()
	{
		Session.Play(game =>
		{
			Menu(game);
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
			Wealth.Set(WealthType.LIVES, 3);
			The.progress.mailbox.Add(new MailboxItem("m1", GiftType.LIFE, "friend1", null, DateTime.UtcNow.AddDays(1).Ticks, 0));
			string map = game.Run("click MainMenuUi/playButton", "frames 200", "screen");
			Assert.Contains("LifeCounter\n  labelSmall \"3\"", map);
			Assert.Contains("StarCounter\n  labelSmall \"3\"", map);
			Assert.Contains("MailCounter\n  labelSmall \"1\"", map);
			Assert.Contains("MailBoxPopup", game.Run("click MailCounter/Button", "frames 20", "screen"));
			map = game.Run("click MailBoxPopup/acceptButton", "frames 60", "screen");
			Assert.Contains("LifeCounter\n  labelSmall \"4\"", map);
			Assert.Contains("MailCounter\n  labelSmall \"0\"", map);
			Assert.Contains("PopupName \"Lives: 4\"", game.Run("click LifeCounter/Button", "frames 20", "screen"));
		});
	}

	[Fact]
	public void TheFirstLevelsTutorialFingerSwipesBetweenTheHintedCellsUntilThatSwapIsMade()
	{
		Session.Play(game =>
		{
			Menu(game);
			game.Run("click MainMenuUi/playButton", "frames 120");
			Transform finger = GameObject.Find("GameLogic/Board/tutorialFinger(Clone)").transform;
			Vector3 a = GameObject.Find("GameLogic/Board/Cell2x0").transform.localPosition, b = GameObject.Find("GameLogic/Board/Cell2x1").transform.localPosition;
			for (int i = 0; i < 6; i++)
			{
				game.Run("frames 7");
				Vector3 p = finger.localPosition;
				Assert.True(Mathf.Abs(Vector3.Distance(a, p) + Vector3.Distance(p, b) - Vector3.Distance(a, b)) < 0.01f, p.ToString());
			}
			game.Run("send GameLogic/Board/Cell2x0 OnMouseDown", "send GameLogic/Board/Cell2x0 OnMouseUp", "send GameLogic/Board/Cell2x1 OnMouseDown", "send GameLogic/Board/Cell2x1 OnMouseUp");
			string screen = game.Run("frames 120", "screen");
			Assert.Contains("moves \"19\"", screen);
			Assert.DoesNotContain("tutorialFinger", screen);
		});
	}

	[Fact]
	public void TheStarsWidgetShowsTheBestScoreAndItsStarsForALevel()
	{
		Session.Play(game =>
		{
			Menu(game);
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 1600);
			GuiBase.TryShowDifficultySelectorPopup(CampaignLevelIndex.GetCampaignLevelIndex(1), true);
			string shown = game.Run("frames 60", "screen");
			Assert.Contains("scoreBestLabel \"Best: 1600\"", shown);
			Assert.Contains("starIcon [star-map-2]", shown);
			Assert.Contains("star2label \"1500\"", shown);
		});
	}

	[Fact]
	public void ChangingTheResolutionCallsTheScreenSizeListenersOnce()
	{
		Session.Play(game =>
		{
			Menu(game);
			int calls = 0;
			GuiBase.screenManager.onScreenSizeChanged += () => calls++;
			game.Run("frames 5");
			Assert.Equal(0, calls);
			Screen.SetResolution(800, 600, false);
			game.Run("frames 5");
			Assert.Equal(1, calls);
			Assert.Equal(800, GuiBase.GetUIRootWidth() * Screen.height / GuiBase.GetUIRootHeight());
		});
	}

	[Fact]
	public void TheVoiceSliderSetsTheVoiceVolumeAndItsButtonMutesAndUnmutes()
	{
		Session.Play(game =>
		{
			Menu(game);
			VoicesVolumeSlider voices = Widget<VoicesVolumeSlider>("VoicesVolumeSlider", typeof(UIProgressBar));
			voices.toggleButton = Child<UIButton>(voices, "toggleButton");
			voices.toggleButton.gameObject.AddComponent<UISprite>();
			voices.gameObject.SetActive(true);
			game.Run("frames 2");
			Assert.Contains("toggleButton [voice-on]", game.Run("screen"));
			voices.GetComponent<UIProgressBar>().value = 0.3f;
			Assert.Equal(0.3f, SoundUtils.GetVoicesVolume(), 3);
			voices.GetComponent<UIProgressBar>().value = 0f;
			Assert.True(SoundUtils.IsVoicesMuted());
			Assert.Contains("toggleButton [voice-off]", game.Run("screen"));
			game.Run("click VoicesVolumeSlider/toggleButton");
			Assert.False(SoundUtils.IsVoicesMuted());
			Assert.Equal(0.5f, SoundUtils.GetVoicesVolume(), 3);
			Assert.Contains("toggleButton [voice-on]", game.Run("screen"));
		});
	}

	[Fact]
	public void TheQualitySliderNamesTheChosenLevelAndAppliesItWhenClosed()
	{
		Session.Play(game =>
		{
			Menu(game);
			QualitySlider quality = Widget<QualitySlider>("QualitySlider", typeof(UIProgressBar));
			quality.AutoDetectCheckbox = Child<UIToggle>(quality, "AutoDetectCheckbox");
			quality.QualityLabel = Child<UILabel>(quality, "QualityLabel");
			quality.gameObject.SetActive(true);
			int before = QualityDetection.GetLevel();
			quality.slider.value = 0f;
			int lowest = (int)QualityDetection.GetAllowedQualityLevels()[0];
			Assert.Contains("QualityLabel \"" + QualityDetection.Localize((Quality)lowest) + "\"", game.Run("screen"));
			Assert.Equal(before, QualityDetection.GetLevel());
			quality.gameObject.SetActive(false);
			Assert.Equal(lowest, QualityDetection.GetLevel());
		});
	}

	[Fact]
	public void TheVideoAdButtonShowsTheRewardOfTheAdOfferButSaysNoVideoIsReady()
	{
		GameServer server = Session.StartServer();
		server.SpecialEvents.Add(new JsonObject { ["_t"] = "VideoAdEvent", ["id"] = "v1", ["name"] = "Video", ["startFrom"] = 0, ["startTo"] = 4102444800000, ["adType"] = "UnityAds", ["place"] = "ScheduledGift", ["rewardAmount"] = 5, ["rewardType"] = "RUBIES" });
		Session.Play(game =>
		{
			Menu(game);
			VideoAdButton button = Widget<VideoAdButton>("VideoAdButton");
			button.place = VideoAdsPlace.ScheduledGift;
			button.rewardAmount = Child<UILabel>(button, "rewardAmount");
			button.countDown = Child<CountDown>(button, "countDown");
			button.gameObject.SetActive(true);
			string shown = game.Run("frames 2", "screen");
			Assert.Contains("VideoAdButton\n  rewardAmount \"+5\"", shown);
			shown = game.Run("click VideoAdButton", "frames 20", "screen");
			Assert.Contains("Header \"No video now\"", shown);
			Assert.Equal(20, Wealth.Get(WealthType.RUBIES));
		}, server);
		server.Stop();
	}

	[Fact]
	public void ATriggeredSaleShowsTheSaleButtonWithItsTimeLeftAndTheButtonReopensTheOffer()
	{
		GameServer server = Session.StartServer();
		server.SpecialEvents.Add(new JsonObject { ["_t"] = "SaleEvent", ["id"] = "s1", ["name"] = "Sale", ["startFrom"] = 0, ["startTo"] = 4102444800000,
			["offers"] = new JsonArray(new JsonObject { ["originProductId"] = "purchase_rubies", ["targetProductId"] = "purchase_100_rubies", ["rewards"] = new JsonArray(), ["chance"] = 1 }),
			["triggers"] = new JsonArray(new JsonObject { ["zone"] = "LOSE", ["chance"] = 100 }) });
		Session.Play(game =>
		{
			Menu(game);
			SpecialSalesButton button = Widget<SpecialSalesButton>("SpecialSalesButton");
			button.remainingTimer = Child<CountDown>(button, "remainingTimer");
			button.gameObject.SetActive(true);
			Assert.DoesNotContain("SpecialSalesButton", game.Run("frames 2", "screen"));
			SpecialSaleManager.Trigger(SpecialSaleZone.LOSE);
			string shown = game.Run("frames 20", "screen");
			Assert.Contains("SpecialSalesButton\n  remainingTimer", shown);
			Assert.Contains("BuyScreenNew", shown);
			Assert.DoesNotContain("BuyScreenNew", game.Run("key Escape", "frames 20", "screen"));
			shown = game.Run("send SpecialSalesButton ShowOfferPopup", "frames 20", "screen");
			Assert.Contains("SpecialSalesButton\n  remainingTimer", shown);
			Assert.Contains("BuyScreenNew", shown);
		}, server);
		server.Stop();
	}

	[Fact]
	public void AnInviteRewardIsClaimableOnceEnoughFriendsWereInvitedAndOnlyOnce()
	{
		Session.Play(game =>
		{
			Menu(game);
			for (int i = 0; i < 39; i++)
				The.progress.InvitedFriends["f" + i] = new FriendInvitation { uid = "f" + i };
			InviteEventButton row = Widget<InviteEventButton>("InviteEventButton");
			row.eventType = BonusKind.Event40;
			row.button = Child<UIButton>(row, "button");
			row.friendConditionLabel = Child<UILabel>(row, "friendConditionLabel");
			row.claimButtonLabel = Child<UILabel>(row, "claimButtonLabel");
			row.eventGoldObject = Child<EventGoldObject>(row, "gold");
			row.eventRubyObject = Child<EventRubyObject>(row, "ruby");
			row.eventRubyObject.rubyAmount = Child<UILabel>(row.eventRubyObject, "rubyAmount");
			row.eventArtifactObject = Child<EventArtifactObject>(row, "artifact");
			row.eventSpellObject = Child<EventSpellObject>(row, "spell");
			row.eventStarObject = Child<EventStarObject>(row, "star");
			row.eventUnlimitedLivesObject = Child<EventUnlimitedLivesObject>(row, "lives");
			row.check = new GameObject("check");
			row.check.transform.SetParent(row.transform, false);
			row.gameObject.SetActive(true);
			string shown = game.Run("frames 2", "screen");
			Assert.Contains("friendConditionLabel \"Invite 40 friends\"", shown);
			Assert.Contains("rubyAmount \"+200\"", shown);
			Assert.DoesNotContain("check", shown);
			game.Run("click InviteEventButton/button");
			Assert.Equal(0, The.progress.mailbox.Count());
			The.progress.InvitedFriends["f39"] = new FriendInvitation { uid = "f39" };
			InviteEventButton.SyncAll();
			Assert.Contains("check", game.Run("screen"));
			shown = game.Run("click InviteEventButton/button", "frames 2", "click InviteEventButton/button", "frames 2", "screen");
			Assert.Equal(1, The.progress.mailbox.Count());
			Assert.Contains("claimButtonLabel \"Claimed\"", shown);
		});
	}

	[Fact]
	public void ThePauseRestartButtonGivesUpTheLevelAndTheGiftCardButtonRedeemsTheTypedCode()
	{
		GameServer server = Session.StartServer();
		server.GiftCards["CARD"] = new System.Collections.Generic.List<JsonObject> { new JsonObject { ["_t"] = "BonusResponse", ["bonusType"] = "ONE_TIME", ["rewardType"] = "RUBIES", ["amount"] = 7, ["name"] = "Gift" } };
		Session.Play(game =>
		{
			Menu(game);
			GiftCardPopup.ShowPopup();
			game.Run("frames 20");
			GameObject.Find("GiftCardPopup").GetComponent<GiftCardPopup>().message.value = "CARD";
			string shown = game.Run("click GiftCardPopup/ActivateButton", "frames 60", "screen");
			Assert.DoesNotContain("GiftCardPopup", shown);
			Assert.Contains("PopupName \"You got 7 [ruby]!\"", shown);
			game.Run("click BonusPopupRuby/CloseButton", "frames 20", "click MainMenuUi/playButton", "frames 130");
			LevelPausePopup.ShowPopup(The.levelAbstract);
			shown = game.Run("frames 20", "click LevelPausePopup/RestartButton", "frames 20", "screen");
			Assert.DoesNotContain("LevelPausePopup", shown);
			Assert.Contains("loseTextLabel \"You gave up the level\"", shown);
		}, server);
		server.Stop();
	}

	[Fact]
	public void TheMoreGamesButtonOpensTheMoreGamesPopupWhichListsNoGameWhenTheHouseAdsServerIsOutOfReach()
	{
		Session.Play(game =>
		{
			Menu(game);
			string shown = game.Run("click MainMenuUi/moreGamesButton", "frames 100", "screen");
			Assert.Contains("MoreGamesPopup\n  loading\n  CloseCross", shown);
			Assert.DoesNotContain("(Clone)", shown);
			Assert.DoesNotContain("MoreGamesPopup", game.Run("click MoreGamesPopup/CloseCross", "frames 20", "screen"));
		});
	}

	[Fact]
	public void TheBlockScreenFadesInThenOutAndGoesWhileTheBanScreenFadesInAndOutlivesASceneLoad()
	{
		Session.Play(game =>
		{
			Menu(game);
			BlockScreen block = Widget<BlockScreen>("BlockScreen");
			UIWidget background = block.Background = Child<UIWidget>(block, "Background");
			block.gameObject.SetActive(true);
			game.Run("frames 1");
			Assert.InRange(background.alpha, 0.01f, 0.5f);
			game.Run("frames 10");
			Assert.Equal(1f, background.alpha);
			block.StopAnimation();
			game.Run("frames 4");
			Assert.InRange(background.alpha, 0.1f, 0.9f);
			Assert.Contains("BlockScreen\n  Background", game.Run("screen"));
			game.Run("frames 10");
			Assert.True(block == null);
			Assert.DoesNotContain("BlockScreen", game.Run("screen"));
			PermanentBanScreen ban = Widget<PermanentBanScreen>("PermanentBanScreen");
			background = ban.Background = Child<UIWidget>(ban, "Background");
			ban.gameObject.SetActive(true);
			string shown = game.Run("frames 1", "click MainMenuUi/playButton", "frames 120", "screen");
			Assert.Contains("GameLogic", shown);
			Assert.Contains("PermanentBanScreen\n  Background", shown);
			Assert.Equal(1f, background.alpha);
		});
	}

	[Fact]
	public void TheGoalReachedNoticeClosesThePauseNamesTheLevelsGoalAndClosesItselfBeforeTheCallerGoesOn()
	{
		Session.Play(game =>
		{
			Menu(game);
			game.Run("click MainMenuUi/playButton", "frames 130");
			LevelPausePopup.ShowPopup(The.levelAbstract);
			game.Run("frames 20");
			int done = 0;
			PreWinLevelPopup.ShowPopup(() => done++);
			string shown = game.Run("frames 20", "screen");
			Assert.DoesNotContain("LevelPausePopup", shown);
			Assert.Contains("PreWinLevelPopup", shown);
			Assert.Contains("loseTextLabel \"Reach the target score!\"", shown);
			Assert.Equal(0, done);
			Assert.DoesNotContain("PreWinLevelPopup", game.Run("frames 90", "screen"));
			Assert.Equal(1, done);
		});
	}

	[Fact]
	public void SettingsTogglesKakaoMessagesOpensTheControlsAndTheBugReportWhichMailsTheUidAndQuittingToTheMenuLosesTheLevel()
	{
		Session.Play(game =>
		{
			game.Run("frames 400", "click UserAgreementPopup/AcceptButton", "frames 60");
			SettingsPopup.ShowPopup();
			game.Run("frames 20", "click SettingsPopup/recieveMessagesButton", "frames 2");
			Assert.False(KakaoPaymentServiceUnity.MessagesEnabledByKakao());
			Assert.False(GameObject.Find("SettingsPopup/recieveMessagesToggle").GetComponent<UIToggle>().value);
			Assert.Contains("KeyboardSettingsPopup", game.Run("send SettingsPopup OpenControlSettings", "frames 20", "screen"));
			game.Run("key Escape", "frames 20");
			game.Run("click SettingsPopup/contactUsButton", "frames 20");
			string uid = GameObject.Find("ReportBugPopup/UidLabel").GetComponent<UILabel>().text.Substring("Your ID: ".Length);
			Assert.False(string.IsNullOrEmpty(uid));
			System.IO.StringWriter output = new System.IO.StringWriter();
			System.IO.TextWriter console = Console.Out;
			Console.SetOut(output);
			string shown = game.Run("click ReportBugPopup/SendButton", "frames 20", "screen");
			Console.SetOut(console);
			Assert.Contains("OpenURL mailto:?subject=", output.ToString());
			Assert.Contains(Uri.EscapeDataString("uid: " + uid), output.ToString());
			Assert.DoesNotContain("ReportBugPopup", shown);
			game.Run("click SettingsPopup/CloseCross", "frames 20", "click MainMenuUi/playButton", "frames 130");
			SettingsPopup.ShowPopup();
			shown = game.Run("frames 20", "send SettingsPopup QuitToMainMenu", "frames 20", "screen");
			Assert.Contains("Header \"Quit to the main menu? The level will be lost.\"", shown);
			Assert.Contains("levelLabel \"Level 1 failed\"", game.Run("click ConfirmPopup/ConfirmButton", "frames 300", "screen"));
			shown = game.Run("click LoseLevelPopup/CloseCross", "frames 100", "screen");
			Assert.Contains("MainMenuUi", shown);
			Assert.DoesNotContain("GameLogic", shown);
		}, null, null, "--partner", "Kakao");
	}

	[Fact]
	public void TheRateButtonOpensTheRatePopupWhoseYesOpensTheStorePageAndIsRemembered()
	{
		Session.Play(game =>
		{
			Menu(game);
			RateGameButton button = Widget<RateGameButton>("RateGameButton");
			button.gameObject.SetActive(true);
			Assert.Contains("RateGamePopup", game.Run("frames 2", "click RateGameButton", "frames 20", "screen"));
			System.IO.StringWriter output = new System.IO.StringWriter();
			System.IO.TextWriter console = Console.Out;
			Console.SetOut(output);
			string shown = game.Run("click RateGamePopup/YesButton", "frames 20", "screen");
			Console.SetOut(console);
			Assert.Contains("OpenURL market://details?id=" + The.config.bundleID, output.ToString());
			Assert.Equal(1, Prefs.GetInt(PrefsKind.rated, 0));
			Assert.DoesNotContain("RateGamePopup", shown);
		});
	}

	[Fact]
	public void TheShortcutsCheckboxShowsOnlyWhereAllowedAndTurnsShortcutsOnAndOff()
	{
		Session.Play(game =>
		{
			Menu(game);
			Widget<ToggleShortcutsButton>("Hidden", typeof(UIToggle)).gameObject.SetActive(true);
			The.setup.allowShortCuts = true;
			Widget<ToggleShortcutsButton>("Shortcuts", typeof(UIToggle)).gameObject.SetActive(true);
			string shown = game.Run("frames 2", "screen");
			Assert.DoesNotContain("Hidden", shown);
			Assert.Contains("Shortcuts", shown);
			game.Run("click Shortcuts");
			Assert.True(GuiBase.ShowShortcuts);
			game.Run("click Shortcuts");
			Assert.False(GuiBase.ShowShortcuts);
		});
	}

	[Fact]
	public void TheHelpButtonListsTheProgressTheScreenshotButtonFoldsTheOptionsAndTheStarringButtonOpensTheStarring()
	{
		Session.Play(game =>
		{
			Menu(game);
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
			Widget<TechnicalHelpButton>("TechnicalHelpButton").gameObject.SetActive(true);
			string shown = game.Run("frames 2", "click TechnicalHelpButton", "frames 20", "screen");
			Assert.Contains("Partner:PlaystoreAndroid\nFirstCampaign=Unlocked,NotCompleted,Available,Stars=3", shown);
			Assert.Contains("Stars total: 3", shown);
			game.Run("key Escape", "frames 20");
			ConfigPanel options = Widget<ConfigPanel>("ConfigPanel");
			options.secondLevel = new GameObject("secondLevel");
			options.secondLevel.transform.SetParent(options.transform, false);
			The.setup.allowScreenShots = true;
			Child<UIButton>(options.secondLevel.transform, "ScreenShotButton").gameObject.AddComponent<ScreenShotButton>();
			options.gameObject.SetActive(true);
			Assert.Contains("ScreenShotButton", game.Run("click ConfigPanel", "frames 2", "screen"));
			System.IO.StringWriter output = new System.IO.StringWriter();
			System.IO.TextWriter console = Console.Out;
			Console.SetOut(output);
			shown = game.Run("click ConfigPanel/secondLevel/ScreenShotButton", "frames 2", "screen");
			Console.SetOut(console);
			Assert.Contains("Screenshot screenshot-", output.ToString());
			Assert.DoesNotContain("secondLevel", shown);
			Widget<StarringButton>("StarringButton").gameObject.SetActive(true);
			Assert.Contains("StarringButton", game.Run("frames 2", "screen"));
			Assert.Contains("Starring\n  Pages0\n", game.Run("click StarringButton", "frames 30", "screen"));
		});
	}

	[Fact]
	public void ThePlayButtonShowsOnlyOnceThePlayerMayPlayAndSigningInWithKakaoAllowsIt()
	{
		Session.Play(game =>
		{
			string menu = game.Run("frames 400", "click UserAgreementPopup/AcceptButton", "frames 60", "screen");
			Assert.Contains("kakaoLoginButton", menu);
			Assert.DoesNotContain("  playButton\n", menu);
			Assert.Contains("  playButton\n", game.Run("click MainMenuUi/kakaoLoginButton", "frames 100", "screen"));
			Assert.IsAssignableFrom<KakaoPaymentService>(The.paymentService);
		}, null, null, "--partner", "KakaoUnauthorized");
	}

	[Fact]
	public void TheLevelPopupSlidesInItsSidePanelAndShiftsItsMainPanelByHalfThePanel()
	{
		Session.Play(game =>
		{
			Menu(game);
			DifficultySelectorPopup popup = (DifficultySelectorPopup)PrefabLibrary.GetPreloadedPopup(typeof(DifficultySelectorPopup));
			popup.sidePanel.panelSprite.leftAnchor.target = popup.transform;
			GuiBase.TryShowDifficultySelectorPopup(CampaignLevelIndex.GetCampaignLevelIndex(1), true);
			game.Run("frames 2");
			Assert.True(popup.sidePanel.gameObject.activeSelf);
			Assert.Equal(-360f, popup.sidePanel.transform.localPosition.x);
			Assert.Equal(180f, popup.sidePanel.mainPanel.offsetObject.localPosition.x);
			game.Run("frames 30");
			Assert.Equal(0f, popup.sidePanel.transform.localPosition.x);
		});
	}

	[Fact]
	public void TheScoreBarsStarsSitOnTheRadialPositionersArcAtTheirShareOfTheThirdStarScore()
	{
		Session.Play(game =>
		{
			Menu(game);
			game.Run("click MainMenuUi/playButton", "frames 130");
			float third = The.levelAbstract.GetNeededScoreFor(3);
			for (int star = 1; star <= 3; star++)
			{
				float angle = The.levelAbstract.GetNeededScoreFor(star) / third * Mathf.PI / 2f;
				Vector3 p = GameObject.Find("GameGui/MyScorePanel/star" + star).transform.localPosition;
				Assert.Equal(205f * Mathf.Sin(angle), p.x, 2);
				Assert.Equal(205f * Mathf.Cos(angle), p.y, 2);
			}
		});
	}
}
