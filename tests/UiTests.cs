/*
 * Opens popups after Menu has passed the user agreement, either through a static ShowPopup or by
 * clicking a menu button. Each test checks the text dump, clicks buttons and reads the results
 * back from Wealth, Prefs, LanguageUtils and The. Escape closes the popup shown last, so the first
 * test depends on the order in which popups are stacked. The settings, premium and gift card test
 * runs against a GameServer and checks the server account after Play returns.
 */
using System;
using Xunit;

public class UiTests
{
	/// <summary>
	/// Same agreement-and-wait sequence as in UiMoreTests, leaving the main menu up.
	/// </summary>
	static void Menu(Session game)
	{
		game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
	}

	[Fact]
	public void ConfirmAndSmallItemPopupsRunTheirButtonsAndBackClosesTheLastPopup()
	{
		Session.Play(game =>
		{
			Menu(game);
			int confirmed = 0, closed = 0;
			string chosen = null;
			// The first callback counts confirmations and the second counts closes. Clicking
			// Confirm must call only the first.
			ConfirmPopup.ShowPopup("Quit the level?", "Quit", () => confirmed++, () => closed++);
			string shown = game.Run("frames 20", "screen");
			Assert.Contains("Header \"Quit the level?\"", shown);
			Assert.Contains("ConfirmLabel \"Quit\"", shown);
			game.Run("click ConfirmPopup/ConfirmButton", "frames 20");
			Assert.Equal(1, confirmed);
			Assert.Equal(0, closed);
			Assert.DoesNotContain("ConfirmPopup", game.Run("screen"));

			// This confirm popup has only a close callback. A SmallItemPopup is then opened on top
			// of it.
			ConfirmPopup.ShowPopup("No connection", () => closed++);
			game.Run("frames 20");
			SmallItemPopup.ShowPopup("icon-life", "Gift", "A life for you", "Take", () => chosen = "take", "Later", () => chosen = "later");
			shown = game.Run("frames 20", "screen");
			Assert.Contains("Text \"A life for you\"", shown);
			Assert.Contains("SecondLabel \"Later\"", shown);
			Assert.Contains("Header \"No connection\"", shown);
			// The first Escape closes only the small item popup, leaving the confirm popup and not
			// calling its close callback. The second Escape closes the confirm popup and calls its
			// close callback once.
			game.Run("key Escape", "frames 20");
			shown = game.Run("screen");
			Assert.DoesNotContain("SmallItemPopup", shown);
			Assert.Contains("Header \"No connection\"", shown);
			Assert.Equal(0, closed);
			game.Run("key Escape", "frames 20");
			Assert.Equal(1, closed);
			Assert.DoesNotContain("ConfirmPopup", game.Run("screen"));

			SmallItemPopup.ShowPopup("icon-life", "Gift", "A life for you", "Take", () => chosen = "take", "Later", () => chosen = "later");
			// SecondButton runs the second callback, "later", and closes the popup.
			game.Run("frames 20", "click SmallItemPopup/SecondButton", "frames 20");
			Assert.Equal("later", chosen);
			Assert.DoesNotContain("SmallItemPopup", game.Run("screen"));
		});
	}

	[Fact]
	public void PickingALanguageSwitchesTheTextsAndDecliningToRateIsRemembered()
	{
		Session.Play(game =>
		{
			Menu(game);
			string shown = game.Run("click MainMenuUi/languageButton", "frames 20", "screen");
			Assert.Contains("label \"English\"", shown);
			Assert.Contains("label \"Русский\"", shown);
			// The clone marked #2 switches to Russian, and #1 later switches back to English.
			game.Run("click LanguagePickerPopup/LanguageParentPanel/LangaugeButtonPrefab(Clone)#2", "frames 20");
			Assert.Equal(Language.Russian, LanguageUtils.GetCurrentLanguage());
			Assert.DoesNotContain("LanguagePickerPopup", game.Run("screen"));
			Assert.Contains("Header \"Нравится игра? Пожалуйста, оцените её!\"", game.Run("click MainMenuUi/RateGameButton", "frames 20", "screen"));
			game.Run("click RateGamePopup/CloseButton", "frames 20");
			// Closing with the button named CloseButton must not store rated as 1. Answering No
			// below does store it.
			Assert.NotEqual(1, Prefs.GetInt(PrefsKind.rated, 0));

			game.Run("click MainMenuUi/languageButton", "frames 20", "click LanguagePickerPopup/LanguageParentPanel/LangaugeButtonPrefab(Clone)#1", "frames 20");
			Assert.Equal(Language.English, LanguageUtils.GetCurrentLanguage());

			shown = game.Run("click MainMenuUi/RateGameButton", "frames 20", "screen");
			Assert.Contains("Header \"Do you like the game? Please rate it!\"", shown);
			Assert.Contains("NoLabel \"No, thanks\"", shown);
			game.Run("click RateGamePopup/NoButton", "frames 20");
			Assert.Equal(1, Prefs.GetInt(PrefsKind.rated, 0));
			Assert.DoesNotContain("RateGamePopup", game.Run("screen"));
		});
	}

	[Fact]
	public void LivesAreBoughtForRubiesAndAMailboxLifeIsAccepted()
	{
		Session.Play(game =>
		{
			Menu(game);
			Wealth.Set(WealthType.LIVES, 1);
			Wealth.Set(WealthType.RUBIES, 100);
			LifePopup.ShowPopup();
			string shown = game.Run("frames 20", "screen");
			Assert.Contains("PopupName \"Lives: 1\"", shown);
			// The popup offers +4 lives for 20 rubies. Buying from 1 life gives 5, and 100 - 20
			// leaves 80 rubies.
			Assert.Contains("livePanelLabel \"+4 [life]\"", shown);
			Assert.Contains("spellBuyLabelPrice \"20\"", shown);
			game.Run("click LifePopup/LiveButton", "frames 20");
			Assert.Equal(5, Wealth.Get(WealthType.LIVES));
			Assert.Equal(80, Wealth.Get(WealthType.RUBIES));
			Assert.DoesNotContain("LifePopup", game.Run("screen"));

			Wealth.Set(WealthType.LIVES, 3);
			// An unexpired life gift accepted from the mailbox raises lives from 3 to 4 and
			// empties the mailbox.
			The.progress.mailbox.Add(new MailboxItem("m1", GiftType.LIFE, "friend1", null, DateTime.UtcNow.AddDays(1).Ticks, 0));
			MailBoxPopup.ShowPopup();
			shown = game.Run("frames 20", "screen");
			Assert.Contains("sent you a life\"", shown);
			Assert.Contains("count \"+1\"", shown);
			game.Run("click MailBoxPopup/acceptButton", "frames 20");
			Assert.Equal(4, Wealth.Get(WealthType.LIVES));
			Assert.Equal(0, The.progress.mailbox.Count());
			Assert.DoesNotContain("MailBoxPopup", game.Run("screen"));
		});
	}

	[Fact]
	public void SettingsPremiumAndGiftCardPopupsShowTheirTextsAndClose()
	{
		GameServer server = Session.StartServer("ServerFolder");
		Session.Play(game =>
		{
			Menu(game);
			string shown = game.Run("click MainMenuUi/settingsButton", "frames 20", "screen");
			Assert.Contains("currentVersion \"Version 1.0\"", shown);
			// Push notifications are turned off here. After Play returns, the server account must
			// carry blockNotifications.
			game.Run("click MenuSettingsPopup/pushNotificationToggle", "frames 20", "click MenuSettingsPopup/CloseCross", "frames 20");
			Assert.False(GlobalLogic.NotificationsEnabled());
			Assert.DoesNotContain("MenuSettingsPopup", game.Run("screen"));

			shown = game.Run("click MainMenuUi/RemoveAdsButton", "frames 20", "screen");
			Assert.Contains("PremiumPrice \"4.99 €\"", shown);
			Assert.Contains("NoAdsPrice \"2.99 €\"", shown);
			game.Run("click PremiumPopup/PremiumButton", "frames 20");
			// The premium button does not make the account premium during this test.
			Assert.False(Wealth.IsPremiumAccount());
			game.Run("key Escape", "frames 20");
			Assert.DoesNotContain("PremiumPopup", game.Run("screen"));

			int rubies = Wealth.Get(WealthType.RUBIES);
			// Typing CARD into the message field and activating it replaces the gift card popup
			// with a 7-ruby bonus popup.
			shown = game.Run("click MainMenuUi/giftCardButton", "frames 20", "click GiftCardPopup/message", "type CARD", "frames 2", "click GiftCardPopup/ActivateButton", "frames 60", "screen");
			Assert.DoesNotContain("GiftCardPopup", shown);
			Assert.Contains("PopupName \"You got 7 [ruby]!\"", shown);
			game.Run("click BonusPopupRuby/CloseButton", "frames 20");
			Assert.DoesNotContain("BonusPopupRuby", game.Run("screen"));
			game.Run("frames 650");
			// The 7 rubies are checked only after 650 more frames.
			Assert.Equal(rubies + 7, Wealth.Get(WealthType.RUBIES));
		}, server);
		Assert.Contains(server.Accounts.Values, account => account.blockNotifications);
		server.Stop();
	}

	[Fact]
	public void PausingALevelStopsTheGameAndGivingUpShowsTheLostLifeThenTheLoseScreenWhoseRetryReopensTheLevel()
	{
		Session.Play(game =>
		{
			Menu(game);
			game.Run("click MainMenuUi/playButton", "frames 200");
			Assert.Contains("missionLabel \"Score 1000 points\"", game.Run("click GameGui/topPanel/pauseButton", "frames 20", "screen"));
			// Pausing stops game time by setting timeScale to 0.
			Assert.Equal(0f, UnityEngine.Time.timeScale);
			// Restart from the pause popup gives up the level, and the -1 animation marks the lost
			// life.
			string shown = game.Run("click LevelPausePopup/RestartButton", "frames 20", "screen");
			Assert.Contains("loseTextLabel \"You gave up the level\"", shown);
			Assert.Contains("minusLiveAnim \"-1\"", shown);
			// After 300 frames the life-lost popup has given way to the lose screen for level 1.
			shown = game.Run("frames 300", "screen");
			Assert.DoesNotContain("LiveLostPopup", shown);
			Assert.Contains("levelLabel \"Level 1 failed\"", shown);
			Assert.Contains("failedMissionLabel \"You gave up the level\"", shown);
			// Retry on the lose screen reopens the level 1 start popup.
			shown = game.Run("click LoseLevelPopup/PlayButton", "frames 100", "screen");
			Assert.DoesNotContain("LoseLevelPopup", shown);
			Assert.Contains("DifficultySelectorPopup", shown);
			Assert.Contains("levelLabel \"Level 1\"", shown);
		});
	}

	[Fact]
	public void TheLevelStartPopupAsksForLivesWhenNoneAreLeftAndOtherwisePlaysTheLevelAfterItsGoalCard()
	{
		Session.Play(game =>
		{
			Menu(game);
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
			game.Run("click MainMenuUi/playButton", "frames 200");
			// Lives are set to 0 after the map has loaded, so the start popup for level 2 opens
			// but Play cannot start the level.
			Wealth.Set(WealthType.LIVES, 0);
			string shown = game.Run("click WorldMap/worldMapSimpleScript/levelButtonParent/LevelButton1-2", "frames 30", "screen");
			Assert.Contains("levelLabel \"Level 2\"", shown);
			Assert.Contains("star3label \"600\"", shown);
			Assert.Contains("nextTargetLabel \"Score 300 points\"", shown);
			shown = game.Run("click DifficultySelectorPopup/PlayButton", "frames 30", "screen");
			// With no lives left, the popup offers 5 lives for 25 rubies instead of starting the
			// level.
			Assert.Contains("PopupName \"No lives left\"", shown);
			Assert.Contains("liveButtonLabel \"Buy 5 [life] for 25 [ruby]\"", shown);
			game.Run("key Escape", "frames 30", "key Escape", "frames 30");
			// Two Escapes close both popups, so no dump line ends in "Popup".
			Assert.DoesNotContain("Popup\n", game.Run("screen"));

			Wealth.Set(WealthType.LIVES, 5);
			shown = game.Run("click WorldMap/worldMapSimpleScript/levelButtonParent/LevelButton1-2", "frames 30", "click DifficultySelectorPopup/PlayButton", "frames 80", "screen");
			Assert.Contains("levelName \"Level 2\"", shown);
			Assert.Contains("text \"Destroy the items!\"", shown);
			// Starting with 5 lives uses one, leaving 4. The goal card shows first and is gone
			// after 120 more frames.
			Assert.Equal(4, Wealth.Get(WealthType.LIVES));
			Assert.Equal(MusicTrackKind.InGame, Music.current);
			Assert.DoesNotContain("MissionPopup", game.Run("frames 120", "screen"));
		});
	}

	[Fact]
	public void TheLevelsSettingsRestartGivesUpTheLevel()
	{
		Session.Play(game =>
		{
			Menu(game);
			game.Run("click MainMenuUi/playButton", "frames 200", "click GameGui/topPanel/settingsButton", "frames 20");
			// Restart from the in-level settings also gives up the level, and gameEnded becomes
			// true.
			Assert.Contains("loseTextLabel \"You gave up the level\"", game.Run("click SettingsPopup/RestartButton", "frames 20", "screen"));
			Assert.True(The.gameLogic.gameEnded);
		});
	}
}
