using System.Collections.Generic;
using System.Linq;
using Xunit;

public class SocialTests
{
	/// <summary>
	/// The id of the account the tests treat as the signed-in player. Bodies capture nothing, so
	/// they look the player up in game.Server.Accounts by this id.
	/// </summary>
	const string FbUser = "100000000000001";

	/// <summary>
	/// Returns a new server holding the player's account and Ann as friend1. Ann's account is
	/// handed out so a test can seed her levels and check her gifts after the run.
	/// </summary>
	static GameServer MeAndAnn(out GameServer.Account ann)
	{
		GameServer server = Session.StartServer();
		server.Accounts[FbUser] = new GameServer.Account { uid = FbUser, token = "me-token" };
		ann = AddFriend(server, "friend1", "Ann");
		return server;
	}

	/// <summary>
	/// Adds uid to the player's friends and stores a friend account that lists the player back,
	/// replacing any account already stored under uid. The account is returned so its gifts can be
	/// checked later.
	/// </summary>
	static GameServer.Account AddFriend(GameServer server, string uid, string name)
	{
		server.Accounts[FbUser].friends.Add(uid);
		return server.Accounts[uid] = new GameServer.Account { uid = uid, name = name, token = uid + "-token", friends = { FbUser } };
	}

	/// <summary>
	/// frames sets how long to stay on the map after pressing play; tests use 900 when mail queued
	/// earlier has to arrive and 200 otherwise.
	/// </summary>
	static void SignInToMap(Session game, int frames)
	{
		game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60", "click MainMenuUi/fbLoginButton", "frames 100");
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
		game.Run("click MainMenuUi/playButton", "frames " + frames);
	}

	[Fact]
	public void TheLevelPopupRanksTheFriendsScoresFromTheServerAndItsInviteButtonAsksFacebook()
	{
		GameServer.Account ann;
		GameServer server = MeAndAnn(out ann);
		// Ann has 4200 on level 2 and Bob 1500. With the player's own 3100 the popup ranks highest
		// first: Ann 1, You 2, Bob 3.
		ann.levels["FirstCampaign"] = new SortedDictionary<int, int[]> { { 2, new[] { 4200, 3 } } };
		AddFriend(server, "friend2", "Bob").levels["FirstCampaign"] = new SortedDictionary<int, int[]> { { 2, new[] { 1500, 1 } } };
		Session.Play(game =>
		{
			SignInToMap(game, 200);
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 2, 3100);
			string popup = game.Run("click WorldMap/worldMapSimpleScript/levelButtonParent/LevelButton1-2", "frames 60", "screen");
			Assert.Contains("friendScorePrefab(Clone)\n        nameLabel \"You\"\n        placeLabel \"2\"\n        scoreLabel \"3100\"", popup);
			Assert.Contains("friendScorePrefab(Clone)\n        nameLabel \"Ann\"\n        placeLabel \"1\"\n        scoreLabel \"4200\"", popup);
			Assert.Contains("friendScorePrefab(Clone)\n        nameLabel \"Bob\"\n        placeLabel \"3\"\n        scoreLabel \"1500\"", popup);
			// Session.Log captures the Facebook app-request line printed after both invite buttons
			// are clicked.
			string log = game.Log("click DifficultySelectorPopup/friendScores/inviteButtons/InviteButtonFb", "frames 30", "click InviteFriendsPopup/inviteButtons/InviteButtonFb", "frames 30");
			Assert.Contains("FB: app request \"Come and play with me!\" to (dialog)", log);
		}, server);
		// The popup's scores came from a friendsScores request whose body names level 2.
		Assert.Contains(server.Requests, request => request.Key == "integration/friendsScores" && request.Value.Contains("\"level\":2"));
		server.Stop();
	}

	[Fact]
	public void AFacebookSignInStaysForTheNextStartWithItsFriends()
	{
		GameServer.Account ann;
		GameServer server = MeAndAnn(out ann);
		string data = System.IO.Directory.CreateTempSubdirectory("candy").FullName;
		// The first run only signs in. The second run, on the same data folder, shows Facebook
		// still signed in and Ann among the friends without pressing the sign-in button.
		Session.Play(game => game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60", "click MainMenuUi/fbLoginButton", "frames 100"), server, data);
		Session.Play(game =>
		{
			Assert.Contains("CurrentAuthLong \"Logged in with Facebook\"", game.Run("frames 250", "screen"));
			Assert.Equal("Ann", Friends.GetFriendInfo("friend1").name);
		}, server, data);
		server.Stop();
	}

	[Fact]
	public void AcceptingAFriendsKeyRequestInTheMailboxSendsThemAKey()
	{
		GameServer.Account ann;
		GameServer server = MeAndAnn(out ann);
		// Ann's key request is queued on the server before the game starts.
		server.Send(ann, server.Accounts[FbUser], "UNLOCK", "");
		Session.Play(game =>
		{
			SignInToMap(game, 900);
			Assert.Contains("message \"Ann asks you for a key\"", game.Run("click MailCounter/Button", "frames 30", "screen"));
			// Accepting closes the mailbox, and Ann ends up with exactly one UNLOCK_ACCEPTED.
			Assert.DoesNotContain("MailBoxPopup", game.Run("click MailBoxPopup/acceptButton", "frames 30", "screen"));
		}, server);
		Assert.Equal("UNLOCK_ACCEPTED", (string)ann.gifts.Single()["type"]);
		server.Stop();
	}

	[Fact]
	public void TheMailboxAcceptsAFriendsLifeAloneAndDecliningTheirLifeRequestAnswersThemNo()
	{
		GameServer.Account ann;
		GameServer server = MeAndAnn(out ann);
		// Ann both sends a life and asks for one.
		server.Send(ann, server.Accounts[FbUser], "LIFE", "");
		server.Send(ann, server.Accounts[FbUser], "GIFT", "");
		Session.Play(game =>
		{
			SignInToMap(game, 900);
			// Lives are set to 3 so that the accepted life shows as 4.
			Wealth.Set(WealthType.LIVES, 3);
			string shown = game.Run("click MailCounter/Button", "frames 30", "click MailBoxPopup/panel/buttonPrefab(Clone)/AcceptButton", "frames 30", "screen");
			Assert.Equal(4, Wealth.Get(WealthType.LIVES));
			// Accepting the first row takes only Ann's life: the counter drops to 1 and her life
			// request stays listed.
			Assert.Contains("MailCounter\n  labelSmall \"1\"", shown);
			Assert.Contains("panel\n    buttonPrefab(Clone)\n      toggle\n      message \"Ann asks you for a life\"", shown);
			// Closing that row declines it. The counter goes to 0, a REJECT reaches the server,
			// and Ann receives no gift.
			Assert.Contains("MailCounter\n  labelSmall \"0\"", game.Run("click MailBoxPopup/panel/buttonPrefab(Clone)/close", "frames 30", "screen"));
		}, server);
		Assert.Contains(server.Requests, request => request.Key == "integration/gift" && request.Value.Contains("REJECT"));
		Assert.Empty(ann.gifts);
		server.Stop();
	}

	[Fact]
	public void AMailboxOpenedEmptyAcceptsTheLifeThatArrivesMeanwhile()
	{
		GameServer.Account ann;
		GameServer server = MeAndAnn(out ann);
		Session.Play(game =>
		{
			SignInToMap(game, 200);
			Assert.Contains("noMessagesObject", game.Run("click MailCounter/Button", "frames 30", "screen"));
			// The life is sent while the mailbox is open and empty, and within 900 frames the
			// mailbox shows it.
			game.Server.Send(game.Server.Accounts["friend1"], game.Server.Accounts[FbUser], "LIFE", "");
			Assert.Contains("message \"Ann sent you a life\"", game.Run("frames 900", "screen"));
			Wealth.Set(WealthType.LIVES, 3);
			game.Run("click MailBoxPopup/acceptButton", "frames 30");
			Assert.Equal(4, Wealth.Get(WealthType.LIVES));
		}, server);
		server.Stop();
	}

	[Fact]
	public void MailThatExpiresInTheOpenMailboxLeavesWithTheLastRowDeclined()
	{
		GameServer.Account ann;
		GameServer server = MeAndAnn(out ann);
		server.Send(ann, server.Accounts[FbUser], "LIFE", "");
		server.Send(ann, server.Accounts[FbUser], "GIFT", "");
		Session.Play(game =>
		{
			SignInToMap(game, 900);
			game.Run("click MailCounter/Button", "frames 30");
			// Every item is set to expire while the popup is open, so closing one row empties the
			// mailbox entirely.
			The.progress.mailbox.items.ForEach(item => item.expires = 0);
			string shown = game.Run("click MailBoxPopup/panel/buttonPrefab(Clone)/close", "frames 30", "screen");
			Assert.Contains("noMessagesObject", shown);
			Assert.DoesNotContain("buttonPrefab(Clone)", shown);
		}, server);
		server.Stop();
	}

	[Fact]
	public void AFriendTappedInTheMailboxShowsTheirProfileAndTheirSendGiftPopupSendsALifeOnceThenShowsTheWaitTimer()
	{
		GameServer.Account ann;
		GameServer server = MeAndAnn(out ann);
		server.Send(ann, server.Accounts[FbUser], "GIFT", "");
		Session.Play(game =>
		{
			SignInToMap(game, 900);
			// The friend button on Ann's life-request row opens her profile.
			game.Run("click MailCounter/Button", "frames 30", "click MailBoxPopup/panel/buttonPrefab(Clone)/friendButton");
			Assert.Contains("FriendProfilePopupNew\n  friendButton\n    nameLabel \"Ann\"", game.Run("frames 30", "screen"));
			game.Run("click FriendProfilePopupNew/CloseCross", "frames 30", "click MailBoxPopup/CloseCross", "frames 30");
			// SendGiftPopup is opened directly for Ann. Its first send leads to GiftSentPopup, and
			// opening it again shows the wait timer instead.
			SendGiftPopup.ShowPopup(Friends.GetFriendInfo("friend1"));
			Assert.Contains("FriendNameLabel \"Ann\"", game.Run("frames 30", "screen"));
			Assert.Contains("GiftSentPopup", game.Run("click SendGiftPopup/SendGiftButton", "frames 30", "screen"));
			game.Run("click GiftSentPopup/CloseCross", "frames 30");
			SendGiftPopup.ShowPopup(Friends.GetFriendInfo("friend1"));
			string shown = game.Run("frames 30", "screen");
			Assert.Contains("GiftNotSentTimerPopup", shown);
			Assert.DoesNotContain("SendGiftPopup", shown);
		}, server);
		// Ann's only gift is the life sent from the popup, not an answer to her request in the
		// mailbox.
		Assert.Equal("LIFE", (string)ann.gifts.Single()["type"]);
		server.Stop();
	}

	[Fact]
	public void AskingFriendsForLivesFromTheLifeCounterReachesThemAndLeavesNobodyToAskForAKey()
	{
		GameServer.Account ann;
		GameServer server = MeAndAnn(out ann);
		Session.Play(game =>
		{
			SignInToMap(game, 200);
			// Ann, the only friend, is listed. Sending asks her for a life (GIFT) and shows
			// GiftRequestedPopup.
			string shown = game.Run("click LifeCounter/Button", "frames 30", "click LifeAndPremiumPopup/AskLifeButton", "frames 30", "screen");
			Assert.Contains("AskMassGiftPopup\n  existingFriendsPanel\n    extistingFriendButtonPrefab(Clone)\n      nameLabel \"Ann\"", shown);
			shown = game.Run("click AskMassGiftPopup/sendGiftsButton", "frames 30", "screen");
			Assert.Contains("GiftRequestedPopup", shown);
			Assert.DoesNotContain("AskMassGiftPopup", shown);
			// Asking for keys straight afterwards finds no friend, so a message is shown instead
			// of AskMassKeysPopup.
			AskMassKeysPopup.ShowPopup(GiftType.UNLOCK, null);
			shown = game.Run("frames 30", "screen");
			Assert.Contains("No friends to ask for a key right now", shown);
			Assert.DoesNotContain("AskMassKeysPopup", shown);
		}, server);
		Assert.Equal("GIFT", (string)ann.gifts.Single()["type"]);
		server.Stop();
	}

	[Fact]
	public void TheAskForLivesPopupReloadedAfterAFriendWasSentALifeOffersTheOthers()
	{
		GameServer.Account ann;
		GameServer server = MeAndAnn(out ann);
		GameServer.Account bob = AddFriend(server, "friend2", "Bob");
		Session.Play(game =>
		{
			SignInToMap(game, 200);
			game.Run("click LifeCounter/Button", "frames 30", "click LifeAndPremiumPopup/AskLifeButton", "frames 30");
			// While AskMassGiftPopup is open, Ann's key arrives and ReceivedKeyPopup appears. Its
			// GiftBackButton sends her a life.
			game.Server.Send(game.Server.Accounts["friend1"], game.Server.Accounts[FbUser], "UNLOCK_ACCEPTED", "");
			Assert.Contains("PopupName \"Ann sent you a key!\"", game.Run("frames 900", "screen"));
			string shown = game.Run("click ReceivedKeyPopup/GiftBackButton", "frames 30", "click AskMassGiftPopup/reloadButton", "frames 30", "screen");
			// Splitting on the prefab name and skipping the first piece counts the listed friends.
			// The count is one, and the following send reaches Bob.
			Assert.Single(shown.Split("extistingFriendButtonPrefab(Clone)").Skip(1));
			game.Run("click AskMassGiftPopup/sendGiftsButton", "frames 30");
		}, server);
		Assert.Equal("LIFE", (string)ann.gifts.Single()["type"]);
		Assert.Equal("GIFT", (string)bob.gifts.Single()["type"]);
		server.Stop();
	}

	[Fact]
	public void AKeyAFriendSendsCountsTowardsTheGateThePlayerStandsAtAndTheGateListsThem()
	{
		GameServer.Account ann;
		GameServer server = MeAndAnn(out ann);
		server.Send(ann, server.Accounts[FbUser], "UNLOCK_ACCEPTED", "");
		Session.Play(game =>
		{
			game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60", "click MainMenuUi/fbLoginButton", "frames 100");
			// With progress set by MapFlowTests.CompleteAllBut for ThirdCampaign and 3, Ann's key
			// counts on that gate: GetKeys returns 1 and the gate shows 1 of 3 keys, listing Ann.
			MapFlowTests.CompleteAllBut(Campaign.ThirdCampaign, 3);
			Assert.Contains("PopupName \"Ann sent you a key!\"\n  PopupDescr \"You got 1 [key]. Send a key back!\"", game.Run("click MainMenuUi/playButton", "frames 900", "screen"));
			Assert.Equal(1, ProgressLogic.GetKeys(Campaign.ThirdCampaign, 3));
			string gate = game.Run("click ReceivedKeyPopup/CloseCross", "frames 30", "click WorldMap/worldMapSimpleScript/levelButtonParent/LevelButton3-3", "frames 30", "screen");
			Assert.Contains("keyAmount \"Keys: 1/3\"", gate);
			Assert.Contains("friendListPanel\n      friendScorePrefab(Clone)\n        nameLabel \"Ann\"", gate);
		}, server);
		server.Stop();
	}

	[Fact]
	public void AKeysPopupShownAgainSendsItsGiftBackToTheFriendsOfItsOwnKeys()
	{
		GameServer.Account ann;
		GameServer server = MeAndAnn(out ann);
		GameServer.Account bob = AddFriend(server, "friend2", "Bob"), cid = AddFriend(server, "friend3", "Cid");
		// Ann, Bob and Cid each send a key before the start.
		foreach (GameServer.Account friend in new[] { ann, bob, cid })
			server.Send(friend, server.Accounts[FbUser], "UNLOCK_ACCEPTED", "");
		Session.Play(game =>
		{
			// Each ping that brings mail shows the open keys popup again for the next key it lists.
			SignInToMap(game, 900);
			Assert.Contains("PopupName \"Ann and 2 more friends sent you keys!\"", game.Run("screen"));
			GameServer.Account me = game.Server.Accounts[FbUser], friend = game.Server.Accounts["friend1"];
			game.Server.Send(friend, me, "UNLOCK_ACCEPTED", "");
			// Ann's second key keeps three keys pending (Bob, Cid, Ann), so the popup reads Bob
			// and 2 more. After Ann's life it reads Cid and 1 more.
			Assert.Contains("PopupName \"Bob and 2 more friends sent you keys!\"", game.Run("frames 900", "screen"));
			game.Server.Send(friend, me, "LIFE", "");
			Assert.Contains("PopupName \"Cid and 1 more friends sent you keys!\"", game.Run("frames 900", "screen"));
			game.Run("click ReceivedKeyPopup/GiftBackButton", "frames 30");
		}, server);
		// GiftBack from the last popup sends lives to Cid and Ann, the friends behind its own
		// keys, and nothing to Bob.
		Assert.Equal("LIFE", (string)ann.gifts.Single()["type"]);
		Assert.Equal("LIFE", (string)cid.gifts.Single()["type"]);
		Assert.Empty(bob.gifts);
		server.Stop();
	}

	[Fact]
	public void ADailyAndAReferralBonusThenAFriendsKeyShowOneAfterAnotherAndTheGiftCounterPopupSendsFriendsLives()
	{
		GameServer.Account ann;
		GameServer server = MeAndAnn(out ann);
		// Two bonuses wait on the account: a chained daily bonus of 2 stars whose day is 1 (shown
		// as Day 2), and a referral bonus of 100 gold.
		server.Accounts[FbUser].bonuses.Add(new System.Text.Json.Nodes.JsonObject { ["_t"] = "BonusResponse", ["bonusType"] = "PER_DAY_CHAINED", ["rewardType"] = "STARS", ["amount"] = 2, ["day"] = 1, ["name"] = "Daily" });
		server.Accounts[FbUser].bonuses.Add(new System.Text.Json.Nodes.JsonObject { ["_t"] = "BonusResponse", ["bonusType"] = "REFERRAL", ["rewardType"] = "GOLD", ["amount"] = 100, ["name"] = "Referral" });
		server.Send(ann, server.Accounts[FbUser], "UNLOCK_ACCEPTED", "");
		Session.Play(game =>
		{
			SignInToMap(game, 900);
			Assert.Contains("DailyBonusPopup\n  Header \"Daily bonus\"\n  Text \"Day 2: 2 [star]\"", game.Run("screen"));
			// The popups come one after another as each is closed: daily bonus, then gold, then
			// Ann's key.
			Assert.Contains("PopupName \"You got 100 [gold]!\"", game.Run("click DailyBonusPopup/CloseCross", "frames 30", "screen"));
			Assert.Contains("PopupName \"Ann sent you a key!\"", game.Run("click BonusPopupGold/CloseCross", "frames 30", "screen"));
			Assert.Equal(2, The.progress.bonusStars);
			Assert.Equal(100, The.progress.GetCurrentGold());
			game.Run("click ReceivedKeyPopup/CloseCross", "frames 30");
			// The gift counter opens SendMassGiftPopup listing Ann, and sending gives her a life.
			Assert.Contains("SendMassGiftPopup\n  existingFriendsPanel\n    extistingFriendButtonPrefab(Clone)\n      nameLabel \"Ann\"", game.Run("click GiftCounter/Button", "frames 30", "screen"));
			Assert.Contains("GiftSentPopup", game.Run("click SendMassGiftPopup/sendGiftsButton", "frames 30", "screen"));
		}, server);
		Assert.Equal("LIFE", (string)ann.gifts.Single()["type"]);
		server.Stop();
	}

	// Ann and Bob, whose first key requests wait in the mailbox, ask again: the ping that brings the new requests drops the
	// old mail it still lists, and the next one with mail (Ann's life) shows the new pair in one popup.
	static void AnnAndBobAskForKeysAgain(Session game)
	{
		GameServer.Account me = game.Server.Accounts[FbUser], ann = game.Server.Accounts["friend1"];
		game.Server.Send(ann, me, "UNLOCK", "");
		game.Server.Send(game.Server.Accounts["friend2"], me, "UNLOCK", "");
		game.Run("frames 900");
		game.Server.Send(ann, me, "LIFE", "");
		// The caller answers this RequestKeyPopup for both friends at once.
		Assert.Contains("FriendNameLabel \"Ann\"\n  PopupDescription \"Ann and 1 more friends ask you for keys\"", game.Run("frames 900", "screen"));
	}

	[Fact]
	public void RepeatedKeyRequestsOfTwoFriendsAreDeclinedTogetherAndTheNextPairAcceptedTogether()
	{
		GameServer.Account ann;
		GameServer server = MeAndAnn(out ann);
		GameServer.Account bob = AddFriend(server, "friend2", "Bob");
		// These first requests are the old mail that the helper's first ping drops.
		server.Send(ann, server.Accounts[FbUser], "UNLOCK", "");
		server.Send(bob, server.Accounts[FbUser], "UNLOCK", "");
		Session.Play(game =>
		{
			SignInToMap(game, 900);
			AnnAndBobAskForKeysAgain(game);
			game.Run("click RequestKeyPopup/DeclineButton", "frames 30");
			AnnAndBobAskForKeysAgain(game);
			game.Run("click RequestKeyPopup/AcceptButton", "frames 30");
		}, server);
		// Declining the first pair answers each friend with a REJECT, two in all. Accepting the
		// next pair gives each friend exactly one UNLOCK_ACCEPTED.
		Assert.Equal(2, server.Requests.Count(request => request.Key == "integration/gift" && request.Value.Contains("REJECT")));
		Assert.Equal("UNLOCK_ACCEPTED", (string)ann.gifts.Single()["type"]);
		Assert.Equal("UNLOCK_ACCEPTED", (string)bob.gifts.Single()["type"]);
		server.Stop();
	}

	[Fact]
	public void AFriendsLifeRequestAcceptedFromItsPopupSendsThemALifeAndTheirKeyRequestDeclinedAnswersThemNo()
	{
		GameServer.Account ann;
		GameServer server = MeAndAnn(out ann);
		Session.Play(game =>
		{
			SignInToMap(game, 200);
			GameServer.Account me = game.Server.Accounts[FbUser], friend = game.Server.Accounts["friend1"];
			// Send returns JSON that, read as a GiftResponse and passed to GiftResponsePopups,
			// shows the request popup without waiting for a ping.
			GiftResponse ask = GiftResponse.Deserialize(game.Server.Send(friend, me, "GIFT", "").ToJsonString());
			GuiBase.GiftResponsePopups(ask, Friends.currentGifts, null);
			Assert.Contains("FriendNameLabel \"Ann\"\n  PopupDescription \"Your friend asks you for a life\"", game.Run("frames 30", "screen"));
			// Calling the popup's AcceptRequest directly sends Ann a life.
			UnityEngine.GameObject.Find("RequestGiftPopup").GetComponent<RequestGiftPopup>().AcceptRequest();
			ask = GiftResponse.Deserialize(game.Server.Send(friend, me, "UNLOCK", "").ToJsonString());
			GuiBase.GiftResponsePopups(ask, Friends.currentGifts, null);
			string shown = game.Run("frames 30", "screen");
			// Ann's key request opens RequestKeyPopup, and the already answered life request does
			// not come back.
			Assert.DoesNotContain("RequestGiftPopup", shown);
			Assert.Contains("FriendNameLabel \"Ann\"\n  PopupDescription \"Your friend asks you for a key\"", shown);
			// Declining sends a REJECT to the server, and Ann's gifts still hold only the life.
			UnityEngine.GameObject.Find("RequestKeyPopup").GetComponent<RequestKeyPopup>().DeclineRequest();
			Assert.DoesNotContain("RequestKeyPopup", game.Run("frames 30", "screen"));
		}, server);
		Assert.Equal("LIFE", (string)ann.gifts.Single()["type"]);
		Assert.Contains(server.Requests, request => request.Key == "integration/gift" && request.Value.Contains("REJECT"));
		server.Stop();
	}
}
