/*
 * Starts the game with Session.Play, optionally against a GameServer, and checks the first-run
 * path: accepting the user agreement reaches the main menu and creates a signed-in account on the
 * server. Partner and flag arguments change how sign-in happens. Passing the same data directory
 * to a later Play reuses the account, and leaving it out creates a new one. For a refused partner
 * or flag, HostScenes.Start returns false.
 */
using System.Linq;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartReachesTheMenuSignedInAndAStartAgainSignsInToTheSameAccountAndAnotherDeviceToAnother()
	{
		GameServer server = Session.StartServer();
		// The first two Play calls get this temp directory so they share saved data. The third
		// gets none, which the final account count of 2 relies on.
		string data = System.IO.Directory.CreateTempSubdirectory("candy").FullName;
		Session.Play(game =>
		{
			string menu = game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60", "screen");
			Assert.Contains("playButton", menu);
			Assert.NotNull(The.progress);
		}, server, data);
		// Single throws unless the first start created exactly one account.
		string account = server.Accounts.Keys.Single();
		// The second start does not click the agreement, yet it must sign in to the same server
		// account.
		Session.Play(game => game.Run("frames 150"), server, data);
		Assert.Equal(account, server.Accounts.Keys.Single());
		Session.Play(game => game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60"), server);
		Assert.Equal(2, server.Accounts.Count);
		server.Stop();
	}

	[Fact]
	public void TheHostRefusesTheCheatsPartnerInEachSpellingAndDoesNotStart()
	{
		foreach (string partner in new[] { "1", " Cheats", "None,Cheats" })
		{
			// Each of the three values must be refused before any scene object exists, so
			// Player.Roots stays empty.
			Assert.False(HostScenes.Start("--partner", partner));
			Assert.Empty(UnityEngine.Player.Roots);
		}
	}

	[Fact]
	public void AXiaomiStartLoadsTheMenuOnceTheXiaomiSdkHasSignedIn()
	{
		Session.Play(game =>
		{
			Assert.Contains("Unity3D login calling", game.Log("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60"));
			string menu = game.Run("screen");
			Assert.Contains("playButton", menu);
			Assert.Equal("XiaomiPaymentService", The.paymentService.GetType().Name);
		}, null, null, "--partner", "Xiaomi");
	}

	[Fact]
	public void WithTheGoogleFlagAStartSignsInThroughGooglePlayGamesAndOffersItsLeaderboards()
	{
		GameServer server = Session.StartServer();
		Session.Play(game =>
		{
			string menu = game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60", "screen");
			Assert.Contains("CurrentAuthLong \"Logged in with Google Play\"", menu);
			Assert.Contains("leaderBoardsButton", menu);
			Assert.Contains("  AchievementsButton\n", menu);
			Assert.Equal("GameCenter: leaderboard UI LEAD_FIRSTCAMPAIGN1 AllTime\nSocial: achievements UI\n", game.Log("click MainMenuUi/LeaderboardsButton", "click MainMenuUi/AchievementsButton"));
		}, server, null, "--flag", "AUTHORIZE_BY_GOOGLE");
		// Google sign-in must reach the server as a deviceauth request carrying the ANDROID
		// partner, empty data and the local-player uid.
		Assert.Contains(server.Requests, r => r.Key == "account/deviceauth" && r.Value.Contains("\"partner\":\"ANDROID\",\"data\":\"\",\"uid\":\"local-player\""));
		Assert.False(HostScenes.Start("--flag", "3"));
		server.Stop();
	}
}
