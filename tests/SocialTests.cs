using System.Collections.Generic;
using System.Linq;
using Xunit;

public class SocialTests
{
	const string FbUser = "100000000000001";

	static GameServer MeAndAnn(out GameServer.Account ann)
	{
		GameServer server = Session.StartServer();
		server.Accounts[FbUser] = new GameServer.Account { uid = FbUser, token = "me-token", friends = { "friend1" } };
		server.Accounts["friend1"] = ann = new GameServer.Account { uid = "friend1", name = "Ann", token = "friend1-token", friends = { FbUser } };
		return server;
	}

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
		ann.levels["FirstCampaign"] = new SortedDictionary<int, int[]> { { 2, new[] { 4200, 3 } } };
		Session.Play(game =>
		{
			SignInToMap(game, 200);
			string popup = game.Run("click WorldMap/worldMapSimpleScript/levelButtonParent/LevelButton1-2", "frames 60", "screen");
			Assert.Contains("friendScorePrefab(Clone)\n        nameLabel \"Ann\"\n        placeLabel \"1\"\n        scoreLabel \"4200\"", popup);
			System.IO.TextWriter output = System.Console.Out;
			System.IO.StringWriter log = new System.IO.StringWriter();
			System.Console.SetOut(log);
			game.Run("click DifficultySelectorPopup/friendScores/inviteButtons/InviteButtonFb", "frames 30", "click InviteFriendsPopup/inviteButtons/InviteButtonFb", "frames 30");
			System.Console.SetOut(output);
			Assert.Contains("FB: app request \"Come and play with me!\" to (dialog)", log.ToString());
		}, server);
		Assert.Contains(server.Requests, request => request.Key == "integration/friendsScores" && request.Value.Contains("\"level\":2"));
		server.Stop();
	}

	[Fact]
	public void AcceptingAFriendsKeyRequestInTheMailboxSendsThemAKey()
	{
		GameServer.Account ann;
		GameServer server = MeAndAnn(out ann);
		server.Send(ann, server.Accounts[FbUser], "UNLOCK", "");
		Session.Play(game =>
		{
			SignInToMap(game, 900);
			Assert.Contains("message \"Ann asks you for a key\"", game.Run("click MailCounter/Button", "frames 30", "screen"));
			Assert.DoesNotContain("MailBoxPopup", game.Run("click MailBoxPopup/acceptButton", "frames 30", "screen"));
		}, server);
		Assert.Equal("UNLOCK_ACCEPTED", (string)ann.gifts.Single()["type"]);
		server.Stop();
	}
}
