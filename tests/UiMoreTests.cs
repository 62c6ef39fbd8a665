/*
 * Drives the game through Session.Play and checks menu, map, level and settings widgets. The tests
 * read the text dumps and logs returned by Run and Log, and state from The, Wealth, Prefs and
 * other statics. Most tests first pass the user agreement with Menu, then seed state such as
 * completed levels, lives, mailbox items or invited friends, and then click into the screen under
 * test. Widget and Child build bare GameObjects for components that a test drives directly. Tests
 * that need offers or ads start a GameServer from ServerFolder and stop it after Play returns.
 */
using System;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class UiMoreTests
{
	/// <summary>
	/// Shared opening: waits, accepts the user agreement and waits again, so the main menu is up
	/// before a test seeds state or clicks menu buttons.
	/// </summary>
	static void Menu(Session game)
	{
		game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
	}

	/// <summary>
	/// Keeps the object inactive while the extra parts and T are added. The caller can then wire
	/// fields such as Background before activation runs Awake and OnEnable on the components.
	/// </summary>
	static T Widget<T>(string name, params Type[] parts) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type part in parts)
			go.AddComponent(part);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// worldPositionStays false keeps the child's local transform as created, so it is not offset
	/// by the parent's position.
	/// </summary>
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
			// A score of 100000 on level 1 gives the 3 stars that the StarCounter and
			// CampaignsCounter checks below expect.
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
			Wealth.Set(WealthType.LIVES, 3);
			// A LIFE gift that expires a day from now. Accepting it later raises lives from 3 to 4
			// and drops the mail counter from 1 to 0.
			The.progress.mailbox.Add(new MailboxItem("m1", GiftType.LIFE, "friend1", null, DateTime.UtcNow.AddDays(1).Ticks, 0));
			string map = game.Run("click MainMenuUi/playButton", "frames 200", "screen");
			Assert.Contains("LifeCounter\n  labelSmall \"3\"", map);
			Assert.Contains("StarCounter\n  labelSmall \"3\"", map);
			Assert.Contains("MailCounter\n  labelSmall \"1\"", map);
			Assert.Contains("MailBoxPopup", game.Run("click MailCounter/Button", "frames 20", "screen"));
			map = game.Run("click MailBoxPopup/acceptButton", "frames 60", "screen");
			Assert.Contains("LifeCounter\n  labelSmall \"4\"", map);
			Assert.Contains("MailCounter\n  labelSmall \"0\"", map);
			Assert.DoesNotContain("errorButton", map);
			Assert.Contains("GoldCounter\n  labelSmall \"0\"", map);
			// Only the "3/" prefix is checked, so the total after the slash may be any value.
			Assert.Contains("CampaignsCounter\n  labelSmall \"3/", map);
			string lives = game.Run("click LifeCounter/Button", "frames 20", "screen");
			Assert.Contains("PopupName \"Lives: 4\"", lives);
			Assert.Contains("LivesListener\n    labelSmall \"4\"", lives);
			// Escape closes the open popup first, so the next counter button can be clicked on the
			// bare map.
			Assert.Contains("CampaignSelectionScreen", game.Run("key Escape", "frames 20", "click CampaignsCounter/Button", "frames 20", "screen"));
			Assert.Contains("MenuSettingsPopup", game.Run("key Escape", "frames 20", "click MapPanel/settingsButton", "frames 20", "screen"));
		});
	}

	[Fact]
	public void EachScenePlaysItsMusicAndThePreloadScreenCoversTheLoadBetweenScenes()
	{
		Session.Play(game =>
		{
			Menu(game);
			Assert.Contains("Main Camera playing MainMenu", game.Run("screen"));
			// Five frames after Play, the preload screen's Background is still in the dump. After
			// 200 more frames the level is loaded, the screen is gone and the InGame track plays.
			Assert.Contains("LoaderPreloadScreen(Clone)\n  Background", game.Run("click MainMenuUi/playButton", "frames 5", "screen"));
			string level = game.Run("frames 200", "screen");
			Assert.Contains("Main Camera playing InGame", level);
			Assert.DoesNotContain("LoaderPreloadScreen", level);
		});
	}

	[Fact]
	public void TheFirstLevelsTutorialFingerSwipesBetweenTheHintedCellsUntilThatSwapIsMade()
	{
		Session.Play(game =>
		{
			Menu(game);
			game.Run("click MainMenuUi/playButton", "frames 200");
			Transform finger = GameObject.Find("GameLogic/Board/tutorialFinger(Clone)").transform;
			Vector3 a = GameObject.Find("GameLogic/Board/Cell2x0").transform.localPosition, b = GameObject.Find("GameLogic/Board/Cell2x1").transform.localPosition;
			// The finger is sampled six times, 7 frames apart. Each position p must lie on the
			// segment from a to b, which holds when the distance a to p plus the distance p to b
			// equals the distance a to b within 0.01.
			for (int i = 0; i < 6; i++)
			{
				game.Run("frames 7");
				Vector3 p = finger.localPosition;
				Assert.True(Mathf.Abs(Vector3.Distance(a, p) + Vector3.Distance(p, b) - Vector3.Distance(a, b)) < 0.01f, p.ToString());
			}
			// Mouse down and up messages are sent to each cell directly, making the hinted swap of
			// Cell2x0 with Cell2x1.
			game.Run("send GameLogic/Board/Cell2x0 OnMouseDown", "send GameLogic/Board/Cell2x0 OnMouseUp", "send GameLogic/Board/Cell2x1 OnMouseDown", "send GameLogic/Board/Cell2x1 OnMouseUp");
			string screen = game.Run("frames 120", "screen");
			// The swap counts as a move, leaving 19, and the hint finger is removed once it is
			// made.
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
			// A best score of 1600 is above the 1500 shown for the second star, so the widget must
			// show the two-star map icon.
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 1600);
			string shown = game.Run("click MainMenuUi/playButton", "frames 200", "click WorldMap/worldMapSimpleScript/levelButtonParent/LevelButton1-1", "frames 60", "screen");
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
			// The listener is added after the menu has loaded. Five frames at an unchanged size
			// must not call it, and one resolution change must call it exactly once.
			GuiBase.screenManager.onScreenSizeChanged += () => calls++;
			game.Run("frames 5");
			Assert.Equal(0, calls);
			Screen.SetResolution(800, 600, false);
			game.Run("frames 5");
			Assert.Equal(1, calls);
			// The UI root width scaled by screen height over root height must equal the new screen
			// width of 800.
			Assert.Equal(800, GuiBase.GetUIRootWidth() * Screen.height / GuiBase.GetUIRootHeight());
		});
	}

	[Fact]
	public void TheSettingsVoiceSliderSetsTheVoiceVolumeByTheArrowKeysAndItsButtonMutesAndUnmutes()
	{
		Session.Play(game =>
		{
			Menu(game);
			Assert.Contains("toggleButton [voice-on]", game.Run("click MainMenuUi/settingsButton", "frames 20", "screen"));
			game.Run("click MenuSettingsPopup/VoicesVolumeSlider/slider", "key LeftArrow", "frames 1");
			// One LeftArrow step lands at 0.875. Seven more steps of 0.125 reach zero, which
			// counts as muted and shows the voice-off icon.
			Assert.Equal(0.875f, SoundUtils.GetVoicesVolume(), 3);
			for (int i = 0; i < 7; i++)
				game.Run("key LeftArrow", "frames 1");
			Assert.True(SoundUtils.IsVoicesMuted());
			Assert.Contains("toggleButton [voice-off]", game.Run("screen"));
			game.Run("click MenuSettingsPopup/VoicesVolumeSlider/toggleButton");
			Assert.False(SoundUtils.IsVoicesMuted());
			// Unmuting with the button restores a volume of 0.5 rather than zero.
			Assert.Equal(0.5f, SoundUtils.GetVoicesVolume(), 3);
			Assert.Contains("toggleButton [voice-on]", game.Run("screen"));
		});
	}

	[Fact]
	public void TheSettingsQualitySliderNamesTheChosenLevelAndAppliesItWhenTheSettingsClose()
	{
		Session.Play(game =>
		{
			Menu(game);
			// lowest is the first allowed level. Pressing LeftArrow as many times as there are
			// allowed levels reaches it from any starting position on the slider.
			int before = QualityDetection.GetLevel(), lowest = (int)QualityDetection.GetAllowedQualityLevels()[0];
			game.Run("click MainMenuUi/settingsButton", "frames 20", "click MenuSettingsPopup/QualitySlider/slider");
			for (int i = 0; i < QualityDetection.GetAllowedQualityLevels().Count; i++)
				game.Run("key LeftArrow", "frames 1");
			Assert.Contains("QualityLabel \"" + QualityDetection.Localize((Quality)lowest) + "\"", game.Run("screen"));
			// Moving the slider only changes the label. The quality level itself changes only
			// after CloseCross closes the popup.
			Assert.Equal(before, QualityDetection.GetLevel());
			game.Run("click MenuSettingsPopup/CloseCross", "frames 30");
			Assert.Equal(lowest, QualityDetection.GetLevel());
		});
	}

	[Fact]
	public void TheMapsVideoAdButtonShowsTheRewardOfTheAdOfferButSaysNoVideoIsReady()
	{
		GameServer server = Session.StartServer("ServerFolder");
		Session.Play(game =>
		{
			Menu(game);
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
			string shown = game.Run("click MainMenuUi/playButton", "frames 200", "screen");
			// The button shows the offer's +5 reward even though no video can be played.
			Assert.Contains("VideoAdButton\n    rewardAmount \"+5\"", shown);
			shown = game.Run("click MapPanel/VideoAdButton", "frames 20", "screen");
			Assert.Contains("Header \"No video now\"", shown);
			// The "No video now" popup must leave the ruby balance at 20, so nothing is granted
			// for the click.
			Assert.Equal(20, Wealth.Get(WealthType.RUBIES));
		}, server);
		server.Stop();
	}

	[Fact]
	public void ALevelQuitFromThePauseTriggersTheSaleWhoseMapButtonShowsItsTimeLeftAndReopensTheOffer()
	{
		GameServer server = Session.StartServer("ServerFolder");
		Session.Play(game =>
		{
			Menu(game);
			game.Run("click MainMenuUi/playButton", "frames 200", "click GameGui/topPanel/pauseButton", "frames 20");
			// No sale is active while the level is only paused. Leaving to the map loses the level
			// and activates one.
			Assert.Null(SpecialSaleManager.ActiveOffer());
			string shown = game.Run("click LevelPausePopup/ToMapButton", "frames 300", "screen");
			Assert.Contains("LoseLevelPopup", shown);
			Assert.NotNull(SpecialSaleManager.ActiveOffer());
			shown = game.Run("click LoseLevelPopup/ToMapButton", "frames 30", "click WorldMapPopup/MapButton", "frames 200", "screen");
			// The sale button appears on the map with its remaining timer, while the buy screen
			// stays closed until that button is clicked.
			Assert.Contains("SpecialSalesButton\n    button\n    remainingTimer", shown);
			Assert.DoesNotContain("BuyScreenNew", shown);
			Assert.Contains("BuyScreenNew", game.Run("click MapPanel/SpecialSalesButton/button", "frames 20", "screen"));
		}, server);
		server.Stop();
	}

	[Fact]
	public void TheInvitePopupsMilestoneIsClaimableOnceEnoughFriendsWereInvitedAndOnlyOnce()
	{
		Session.Play(game =>
		{
			Menu(game);
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
			// 39 invitations is one short of the 40 milestone, so its check mark is absent and
			// clicking its button must not add mail.
			for (int i = 0; i < 39; i++)
				The.progress.InvitedFriends["f" + i] = new FriendInvitation { uid = "f" + i };
			string shown = game.Run("click MainMenuUi/fbLoginButton", "frames 100", "click MainMenuUi/playButton", "frames 200", "click FriendsCounter/Button", "frames 30", "screen");
			Assert.Contains("Event10\n    button\n    friendConditionLabel \"Invite 10 friends\"", shown);
			Assert.Contains("friendConditionLabel \"Invite 40 friends\"", shown);
			Assert.Contains("rubyAmount \"+200\"", shown);
			Assert.Null(GameObject.Find("InviteFriendsPopup/Event40/check"));
			game.Run("click InviteFriendsPopup/Event40/button");
			Assert.Equal(0, The.progress.mailbox.Count());
			The.progress.InvitedFriends["f39"] = new FriendInvitation { uid = "f39" };
			// The 40th invite is written straight into progress, so SyncAll is called to refresh
			// the event buttons and show the check without reopening the popup.
			InviteEventButton.SyncAll();
			Assert.NotNull(GameObject.Find("InviteFriendsPopup/Event40/check"));
			// Two clicks must still yield exactly one mailbox item, and the label switches to
			// Claimed.
			shown = game.Run("click InviteFriendsPopup/Event40/button", "frames 2", "click InviteFriendsPopup/Event40/button", "frames 2", "screen");
			Assert.Equal(1, The.progress.mailbox.Count());
			Assert.Contains("claimButtonLabel \"Claimed\"", shown);
		});
	}


	[Fact]
	public void TheMoreGamesButtonOpensTheMoreGamesPopupWhichListsNoGameWhenTheHouseAdsServerIsOutOfReach()
	{
		Session.Play(game =>
		{
			Menu(game);
			string shown = game.Run("click MainMenuUi/moreGamesButton", "frames 100", "screen");
			// With no house ads reachable, the popup holds only its loading and CloseCross
			// children, and no cloned game entry appears anywhere in the dump.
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
			// The background is assigned before the object is activated, so the fade has its
			// widget when the screen is enabled.
			BlockScreen block = Widget<BlockScreen>("BlockScreen");
			UIWidget background = block.Background = Child<UIWidget>(block, "Background");
			block.gameObject.SetActive(true);
			game.Run("frames 1");
			// One frame in, the background is partly faded in. Ten frames later it is fully
			// opaque.
			Assert.InRange(background.alpha, 0.01f, 0.5f);
			game.Run("frames 10");
			Assert.Equal(1f, background.alpha);
			// After StopAnimation the screen fades out over a few frames and is then destroyed.
			// Unity's overloaded == reports the destroyed component as null.
			block.StopAnimation();
			game.Run("frames 4");
			Assert.InRange(background.alpha, 0.1f, 0.9f);
			Assert.Contains("BlockScreen\n  Background", game.Run("screen"));
			game.Run("frames 10");
			Assert.True(block == null);
			Assert.DoesNotContain("BlockScreen", game.Run("screen"));
			// Unlike the block screen, the ban screen must stay fully opaque across the scene load
			// from the menu into the level.
			PermanentBanScreen ban = Widget<PermanentBanScreen>("PermanentBanScreen");
			background = ban.Background = Child<UIWidget>(ban, "Background");
			ban.gameObject.SetActive(true);
			string shown = game.Run("frames 1", "click MainMenuUi/playButton", "frames 200", "screen");
			Assert.Contains("GameLogic", shown);
			Assert.Contains("PermanentBanScreen\n  Background", shown);
			Assert.Equal(1f, background.alpha);
		});
	}

	[Fact]
	public void SettingsTogglesKakaoMessagesOpensTheControlsAndTheBugReportWhichMailsTheUidAndQuittingToTheMenuLosesTheLevel()
	{
		Session.Play(game =>
		{
			game.Run("frames 400", "click UserAgreementPopup/AcceptButton", "frames 60");
			game.Run("click MainMenuUi/settingsButton", "frames 20", "click MenuSettingsPopup/recieveMessagesButton", "frames 2");
			// One click on the receive-messages button turns Kakao messages off and also clears
			// the toggle.
			Assert.False(KakaoPaymentServiceUnity.MessagesEnabledByKakao());
			Assert.False(GameObject.Find("MenuSettingsPopup/recieveMessagesToggle").GetComponent<UIToggle>().value);
			Assert.Contains("KeyboardSettingsPopup", game.Run("click MenuSettingsPopup/ControlsButton", "frames 20", "screen"));
			game.Run("key Escape", "frames 20");
			game.Run("click MenuSettingsPopup/contactUsButton", "frames 20");
			Assert.Contains("ReportBugPopup", game.Run("key Escape", "frames 20", "click MainMenu/myUidButton", "frames 20", "screen"));
			// The label reads "Your ID: " followed by the uid, so cutting the prefix length leaves
			// the uid itself.
			string uid = GameObject.Find("ReportBugPopup/UidLabel").GetComponent<UILabel>().text.Substring("Your ID: ".Length);
			Assert.False(string.IsNullOrEmpty(uid));
			string mail = game.Log("click ReportBugPopup/SendButton", "frames 20"), shown = game.Run("screen");
			Assert.Contains("OpenURL mailto:?subject=", mail);
			// The uid is URL-escaped in the mailto link, so the expected text is escaped the same
			// way before matching.
			Assert.Contains(Uri.EscapeDataString("uid: " + uid), mail);
			Assert.DoesNotContain("ReportBugPopup", shown);
			game.Run("click MenuSettingsPopup/CloseCross", "frames 20", "click MainMenuUi/playButton", "frames 200");
			shown = game.Run("click GameGui/topPanel/settingsButton", "frames 20", "click SettingsPopup/QuitToMenuButton", "frames 20", "screen");
			Assert.Contains("Header \"Quit to the main menu? The level will be lost.\"", shown);
			// Confirming the quit ends the level as failed and shows the lose screen.
			Assert.Contains("levelLabel \"Level 1 failed\"", game.Run("click ConfirmPopup/ConfirmButton", "frames 300", "screen"));
			shown = game.Run("click LoseLevelPopup/CloseCross", "frames 100", "screen");
			Assert.Contains("MainMenuUi", shown);
			Assert.DoesNotContain("GameLogic", shown);
			// Closing the lose screen returns to the main menu with no GameLogic left in the dump.
			Assert.Contains("Kakao plugin: no events to show", game.Log("click MainMenuUi/EventButton"));
		}, null, null, "--partner", "Kakao");
	}

	[Fact]
	public void TheMenusRateButtonOpensTheRatePopupWhoseYesOpensTheStorePageAndIsRemembered()
	{
		Session.Play(game =>
		{
			Menu(game);
			Assert.Contains("RateGamePopup", game.Run("click MainMenuUi/RateGameButton", "frames 20", "screen"));
			Assert.Contains("OpenURL market://details?id=" + The.config.bundleID, game.Log("click RateGamePopup/YesButton", "frames 20"));
			string shown = game.Run("screen");
			// Yes stores rated as 1, so the game can tell the player has already rated.
			Assert.Equal(1, Prefs.GetInt(PrefsKind.rated, 0));
			Assert.DoesNotContain("RateGamePopup", shown);
		});
	}

	[Fact]
	public void TheMenusShortcutsCheckboxTurnsShortcutsOnAndOffAndIsKeptForTheNextStart()
	{
		// Both starts get this data directory, so the shortcut setting saved by the first is read
		// by the second.
		string data = System.IO.Directory.CreateTempSubdirectory("candy").FullName;
		Session.Play(game =>
		{
			Menu(game);
			game.Run("click MainMenuUi/ToggleShortcutsButton/shortcutsCheckbox");
			Assert.True(GuiBase.ShowShortcuts);
		}, null, data);
		Session.Play(game =>
		{
			// Menu is not called here: on the second start the agreement is not clicked, and the
			// menu must be up after 150 frames.
			game.Run("frames 150");
			Assert.True(GameObject.Find("MainMenuUi/ToggleShortcutsButton/shortcutsCheckbox").GetComponent<UIToggle>().value);
			game.Run("click MainMenuUi/ToggleShortcutsButton/shortcutsCheckbox");
			Assert.False(GuiBase.ShowShortcuts);
		}, null, data);
	}

	[Fact]
	public void TheHelpButtonListsTheProgressAndTheStarringButtonOpensTheEditorScene()
	{
		Session.Play(game =>
		{
			Menu(game);
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
			string shown = game.Run("click MainMenuUi/TechnicalHelpButton", "frames 20", "screen");
			// One completed level with 100000 points is listed as FirstCampaign with Stars=3 under
			// the PlaystoreAndroid partner.
			Assert.Contains("Partner:PlaystoreAndroid\nFirstCampaign=Unlocked,NotCompleted,Available,Stars=3", shown);
			Assert.Contains("Stars total: 3", shown);
			Assert.Contains("RuntimeLevelEditor", game.Run("key Escape", "frames 20", "click MainMenuUi/StarringButton", "frames 60", "screen"));
			// The StarringButton loads the runtime level editor, and the active scene becomes the
			// one named Editor.
			Assert.Equal("Editor", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		});
	}

	[Fact]
	public void TheLevelsOptionsButtonUnfoldsTheScreenshotButtonWhichTakesAScreenshotAndFoldsThem()
	{
		Session.Play(game =>
		{
			Menu(game);
			// Clicking ConfigPanel unfolds secondLevel. The screenshot button below logs a
			// screenshot and folds it again.
			Assert.Contains("secondLevel\n", game.Run("click MainMenuUi/playButton", "frames 200", "click GameGui/topPanel/ConfigPanel", "frames 2", "screen"));
			Assert.Contains("Screenshot screenshot-", game.Log("click GameGui/topPanel/ConfigPanel/secondLevel/ScreenShotButton/screenshotButton", "frames 2"));
			string shown = game.Run("screen");
			Assert.DoesNotContain("secondLevel", shown);
		});
	}

	[Fact]
	public void ThePlayButtonShowsOnlyOnceThePlayerMayPlayAndSigningInWithKakaoAllowsIt()
	{
		Session.Play(game =>
		{
			string menu = game.Run("frames 400", "click UserAgreementPopup/AcceptButton", "frames 60", "screen");
			Assert.Contains("kakaoLoginButton", menu);
			// The leading spaces and trailing newline match playButton as its own dump line, not
			// as part of a longer name.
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
			// The side panel sprite's left anchor is pointed at the popup before the popup is
			// shown.
			popup.sidePanel.panelSprite.leftAnchor.target = popup.transform;
			GuiBase.TryShowDifficultySelectorPopup(CampaignLevelIndex.GetCampaignLevelIndex(1), true);
			game.Run("frames 2");
			Assert.True(popup.sidePanel.gameObject.activeSelf);
			// Two frames in, the side panel starts at -360 and the main panel is offset by half of
			// that, 180. After 30 more frames the side panel has slid to 0.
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
				// Each star's angle is its needed score divided by the third star's score, times a
				// quarter turn. A star needing half the third star's score gets PI/4. The third
				// star gets PI/2 and sits at (205, 0) on the radius-205 arc.
				float angle = The.levelAbstract.GetNeededScoreFor(star) / third * Mathf.PI / 2f;
				Vector3 p = GameObject.Find("GameGui/MyScorePanel/star" + star).transform.localPosition;
				Assert.Equal(205f * Mathf.Sin(angle), p.x, 2);
				Assert.Equal(205f * Mathf.Cos(angle), p.y, 2);
			}
		});
	}
}
