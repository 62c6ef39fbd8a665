/*
 * Runs the game against a local GameServer to check network behaviour: menus with the server
 * unreachable, sign-in errors, social sign-in and friend sync, gifts, push tokens, server saves,
 * scheduled tasks, statistics reporting and level files served from a folder. Tests seed accounts
 * on the server before or during a session, drive the game, then assert on the server's recorded
 * accounts, gifts, requests and logs once the session ends. The server is stopped at the end of
 * each test; Menu gets each session past the agreement to the main menu.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using Xunit;

public class NetTests
{
	/// <summary>
	/// Uid of the account used for Facebook sign-in; the push test expects the server's single
	/// account to hold its push token.
	/// </summary>
	const string FbUser = "100000000000001";

	static string Menu(Session game)
	{
		return game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60", "screen");
	}

	static GameServer.Account Seed(GameServer server, string uid, string name, params string[] friends)
	{
		// Each seeded account's token is its uid plus "-token", and its friends are given as uids.
		GameServer.Account account = new GameServer.Account { uid = uid, name = name, token = uid + "-token" };
		account.friends.AddRange(friends);
		server.Accounts[uid] = account;
		return account;
	}

	[Fact]
	public void WithTheServerDownTheMenuStillShowsItsButtonsUnsignedIn()
	{
		Session.Play(game =>
		{
			Assert.Contains("playButton", Menu(game));
			// Points the game at a server address no GameServer of this test was started on; the
			// menu still works, and WrapRequest gives null because no sign-in happened.
			Assert.Null(Server.WrapRequest(new AbstractRequest()));
		}, null, null, "--server", "http://127.0.0.1:9/");
	}

	[Fact]
	public void SignInErrorsShowTheMenuUnsignedAndWrongCredentialsAreForgotten()
	{
		GameServer server = Session.StartServer();
		// The server answers sign-in with this error name, and the menu comes up without a
		// signed-in user.
		server.SignInError = "TooManyDevices";
		Session.Play(game =>
		{
			Assert.Contains("playButton", Menu(game));
			Assert.Null(Server.WrapRequest(new AbstractRequest()));
		}, server);
		server.SignInError = "LoginCredentialsWrong";
		Session.Play(game =>
		{
			Prefs.SetString(PrefsKind.login, "player@example.org");
			Menu(game);
			// With the wrong-credentials error the stored login is erased.
			Assert.Equal("", Prefs.GetString(PrefsKind.login, ""));
			Assert.Null(Server.WrapRequest(new AbstractRequest()));
		}, server);
		server.Stop();
		Session.Play(game =>
		{
			Prefs.SetString(PrefsKind.login, "player@example.org");
			// The server is stopped here, so the first sign-in attempt fails; it is started again
			// on the same port after 80 frames.
			game.Run("frames 80");
			game.Server.Start(game.Server.Port);
			Menu(game);
			// Waits long enough for a later sign-in attempt to reach the restarted server, whose
			// wrong-credentials answer clears the login.
			game.Run("frames 1800");
			Assert.Equal("", Prefs.GetString(PrefsKind.login, ""));
		}, server);
		server.Stop();
	}

	[Fact]
	public void FacebookSignInSyncsMyInfoAndFriendsAndSendsAFriendALife()
	{
		GameServer server = Session.StartServer();
		Seed(server, FbUser, "", "friend1");
		GameServer.Account friend = Seed(server, "friend1", "Ann", FbUser);
		Session.Play(game =>
		{
			Menu(game);
			string screen = game.Run("click MainMenuUi/fbLoginButton", "frames 100", "screen");
			Assert.Contains("Logged in with Facebook", screen);
			Assert.Equal("Ann", Friends.GetFriends().Single().name);
			// Sending a gift to every friend reaches the friend's account as a single LIFE gift,
			// checked after the session.
			Friends.SendGifts(Friends.GetFriends(), null);
			game.Run("frames 30");
		}, server);
		// The seeded account had an empty name, and sign-in writes the player's name into it.
		Assert.Equal("Player", server.Accounts[FbUser].name);
		Assert.Equal("LIFE", (string)friend.gifts.Single()["type"]);
		server.Stop();
	}

	[Fact]
	public void SignInRegistersPushAndTheSaveComesBackAfterTheGamesDataIsCleared()
	{
		GameServer server = Session.StartServer();
		// A fresh data folder keeps this test's local save apart from other tests and lets both
		// sessions share it.
		string data = System.IO.Directory.CreateTempSubdirectory("candy").FullName;
		Session.Play(game =>
		{
			Menu(game);
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 5000);
			Saves.SaveProgressToServer();
			game.Run("frames 30");
		}, server, data);
		Assert.Equal("stand-in-fcm-token", server.Accounts.Values.Single().pushToken);
		// Removing the local prefs file forces the second start to load the progress saved to the
		// server.
		System.IO.File.Delete(System.IO.Path.Combine(data, "PlayerPrefs.json"));
		Session.Play(game =>
		{
			Menu(game);
			Assert.Equal(1, ProgressLogic.GetTotalCompletedLevelsCount(The.progress));
		}, server, data);
		server.Stop();
	}

	[Fact]
	public void PingedGiftsRunAScheduledTaskAndAFriendsLifeRequestInTheMailboxIsAccepted()
	{
		GameServer server = Session.StartServer();
		Session.Play(game =>
		{
			Menu(game);
			GameServer.Account me = game.Server.Accounts.Values.Single();
			me.friends.Add("friend1");
			GameServer.Account friend = Seed(game.Server, "friend1", "Ann", me.uid);
			// A MESSAGE whose extra JSON carries task id 7 makes the game report that task, seen
			// as taskId 7 in the server's task statuses.
			game.Server.Send(null, me, "MESSAGE", "{\"extra\":\"{\\\"taskid\\\":7,\\\"rubiesMultiplier\\\":2,\\\"rubiesMultiplierDuration\\\":60}\"}");
			// A GIFT from the friend fills the mailbox; accepting it there sends a LIFE back to
			// the friend.
			game.Server.Send(friend, me, "GIFT", "");
			ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 100000);
			// 900 frames on the map leave time for the messages to arrive before the mailbox is
			// opened.
			game.Run("click MainMenuUi/playButton", "frames 900", "click MailCounter/Button", "frames 30", "click MailBoxPopup/panel/buttonPrefab(Clone)/AcceptButton", "frames 30");
		}, server);
		Assert.Equal(7, (int)server.TaskStatuses.Single()["taskId"]);
		Assert.Equal("LIFE", (string)server.Accounts["friend1"].gifts.Single()["type"]);
		server.Stop();
	}

	[Fact]
	public void AStartsStatisticsReachFirebaseTheUdpReporterAndTheServersLogWhichPrintsThem()
	{
		GameServer server = Session.StartServer();
		System.IO.StringWriter output = new System.IO.StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		// Console output is captured so the server's printed logs and the analytics line can be
		// checked; it is restored in finally even when an assertion fails.
		System.Console.SetOut(output);
		try
		{
			Session.Play(game =>
			{
				// Binding to port 0 takes a free port, and that port is given to the game as the
				// reporter's target before the menu starts.
				using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
				{
					The.setup.splunkPort = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
					// A 5 second receive timeout makes the test fail instead of blocking if no
					// report arrives.
					udp.Client.ReceiveTimeout = 5000;
					Menu(game);
					IPEndPoint from = null;
					Assert.Contains("GameInit", Encoding.UTF8.GetString(udp.Receive(ref from)));
				}
			}, server);
		}
		finally
		{
			System.Console.SetOut(console);
		}
		// The GameInit statistic reaches the server once, and the server prints it prefixed with
		// "statistics: ".
		Assert.Single(server.Logs, log => log.Contains("GameInit"));
		Assert.Contains("statistics: " + server.Logs.First(log => log.Contains("GameInit")), output.ToString());
		Assert.Contains("Firebase Analytics: event", output.ToString());
		server.Stop();
	}

	[Fact]
	public void ALevelUpdateAPatchAndACheckedLevelInTheServersFolderReachTheGame()
	{
		// The server serves level data from ServerFolder, which changes level 2's move limit and
		// what the first level shows.
		GameServer server = Session.StartServer("ServerFolder");
		Session.Play(game =>
		{
			Menu(game);
			Assert.Equal(7, The.campaigns.GetLevelByIndex(Campaign.FirstCampaign, 2, true).MoveLimit);
			Assert.Contains("moves \"33\"", game.Run("click MainMenuUi/playButton", "frames 150", "screen"));
		}, server);
		Session.Play(game =>
		{
			Menu(game);
			// F9 starts a random level taken from the server, marked as a server level with its
			// author.
			Assert.Contains("moves \"12\"", game.Run("key F9", "frames 150", "screen"));
			Assert.Equal(GameKind.RandomServerLevel, The.gameKind);
			Assert.Equal("Zed", The.levelAbstract.author);
		}, server);
		server.Stop();
	}

	[Fact]
	public void AFriendsProfileShowsTheirScoresAndAskingOrDecliningReachesThem()
	{
		GameServer server = Session.StartServer();
		GameServer.Account me = Seed(server, FbUser, "", "friend1");
		GameServer.Account friend = Seed(server, "friend1", "Ann", FbUser);
		// The friend's results on level 4 come back in the profile as the last level, with the
		// first array value as its score.
		friend.levels["FirstCampaign"] = new System.Collections.Generic.SortedDictionary<int, int[]> { { 4, new[] { 4200, 3 } } };
		server.Send(friend, me, "GIFT", "");
		Session.Play(game =>
		{
			Menu(game);
			game.Run("click MainMenuUi/fbLoginButton", "frames 100");
			FriendInfo ann = Friends.GetFriends().Single();
			FriendInfoResponse profile = null;
			ann.GetAdditionalData((response, info) => profile = response, true);
			game.Run("frames 30");
			Assert.Equal(4, profile.campaigns.levels[Campaign.FirstCampaign].lastLevel);
			Assert.Equal(4200, profile.campaigns.levels[Campaign.FirstCampaign].levelScores[4]);
			Friends.RequestGifts(Friends.GetFriends(), GiftType.GIFT, null);
			Friends.RejectGiftRequest(Friends.GetFriends(), "gift1");
			game.Run("frames 30");
		}, server);
		Assert.Equal("GIFT", (string)friend.gifts.Single()["type"]);
		// Declining a gift request reaches the server as an integration/gift request carrying
		// REJECT.
		Assert.Contains(server.Requests, request => request.Key == "integration/gift" && request.Value.Contains("REJECT"));
		server.Stop();
	}

	[Fact]
	public void GoogleSignInFromTheMenusLoginButtonSignsInTheGoogleUser()
	{
		GameServer server = Session.StartServer();
		Session.Play(game =>
		{
			Menu(game);
			Assert.Contains("Logged in with Google\"", game.Run("click MainMenuUi/ConnectWithGoogleButton/button", "frames 100", "screen"));
		}, server);
		Assert.Contains(server.Requests, request => request.Key == "integration/syncFriends");
		// After Google sign-in, two accounts exist on the server.
		Assert.Equal(2, server.Accounts.Count);
		server.Stop();
	}

	[Fact]
	public void LoggingOutOfFacebookAfterConfirmingGivesTheMenusLoginButtonBack()
	{
		GameServer server = Session.StartServer();
		Seed(server, FbUser, "");
		Session.Play(game =>
		{
			Menu(game);
			// Logout is sent as a message to MainMenuUi and asks for confirmation before signing
			// out.
			game.Run("click MainMenuUi/fbLoginButton", "frames 100", "send MainMenuUi Logout", "frames 20");
			Assert.Contains("Do you really want to log out?", game.Run("screen"));
			game.Run("click SmallItemPopup/FirstButton", "frames 100");
			// Confirming clears the stored auth info and switches payments back to the Play Store
			// partner.
			Assert.Equal("", Prefs.GetString(PrefsKind.auth_info, ""));
			Assert.Equal(PartnerKind.PlaystoreAndroid, The.paymentService.GetCurrentPartnerKind());
			Assert.Contains("fbLoginButton", Menu(game));
		}, server);
		server.Stop();
	}
}
