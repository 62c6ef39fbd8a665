/*
 * These are full-game tests plus the helpers the other gameplay test classes share. ShortLevel
 * takes the game from the agreement popup straight into a 5x5 level built from JSON. Tap sends a
 * cell the mouse-down and mouse-up a player's tap gives, and a swap is two taps on adjacent cells.
 * FindMove reads plain candies from the screen dump into a colour-by-cell map and searches it for
 * a swap that does or does not line up three. Board fills the placeholders of the Swap rows, where
 * swapping 2x0 with 2x1 puts a green beside the green at 1x0.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class GameplayTests
{
	[Fact]
	public void FirstLevelBuildsTheBoardTakesSwapsThatMatchScoresAndIsWonWithTheBonusPhase()
	{
		Session.Play(game =>
		{
			game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60", "click MainMenuUi/playButton", "frames 200");
			string screen = game.Run("screen");
			// The first level starts with 36 plain candies and 20 moves.
			Assert.Equal(36, Regex.Matches(screen, @"^    \d+x\d+ Normal ", RegexOptions.Multiline).Count);
			Assert.Contains("moves \"20\"", screen);
			Assert.True(The.gameLogic.gameStarted);
			// A swap that lines up nothing must be refused, so the move count stays at 0.
			int[] bad = FindMove(screen, false);
			Tap(game, bad[0], bad[1]);
			Tap(game, bad[2], bad[3]);
			game.Run("frames 60");
			Assert.Equal(0, (int)The.gameLogic.moves);
			game.Run("send GameLogic/Board/Cell" + bad[0] + "x" + bad[1] + " OnMouseDown", "send GameLogic/Board/Cell" + bad[0] + "x" + bad[1] + " OnMouseUp");
			int[] good = FindMove(game.Run("screen"), true);
			Tap(game, good[0], good[1]);
			Tap(game, good[2], good[3]);
			screen = game.Run("frames 60", "screen");
			Assert.Contains("moves \"19\"", screen);
			// The first matching move scores at least 60, and the label shows it against the 1000
			// target.
			Assert.True(The.gameLogic.score >= 60);
			Assert.Contains("score \"" + The.gameLogic.score + "/1000\"", screen);
			// The loop makes at most the 19 moves left and stops once the game ends.
			for (int i = 0; i < 19 && !The.gameLogic.gameEnded; i++)
			{
				int[] m = FindMove(game.Run("screen"), true);
				Tap(game, m[0], m[1]);
				Tap(game, m[2], m[3]);
				game.Run("frames 60");
			}
			Assert.True(The.gameLogic.gameEnded);
			int won = The.gameLogic.score, left = The.gameLogic.MoveLimit - The.gameLogic.moves;
			// The level ends with the target reached and moves still to spare.
			Assert.True(won >= 1000 && left > 0);
			screen = game.Run("frames 400", "screen");
			Assert.Contains("WinLevelPopup", screen);
			Assert.Contains("moves \"0\"", screen);
			// The bonus phase spends the spare moves and adds to the score, bringing the moves
			// label to 0.
			Assert.True(The.gameLogic.score > won);
			Assert.True(ProgressLogic.IsLevelCompleted(The.level));
			Assert.Equal(20, Wealth.Get(WealthType.RUBIES));
			// Log returns the log produced by the given commands. Sharing without sign-in logs
			// that scores cannot be reported.
			Assert.Contains("Not authenticated to report scores", game.Log("click WinLevelPopup/shareButtons/ShareButtonFb", "frames 2"));
		});
	}

	[Fact]
	public void RunningOutOfMovesOffersExtraMovesAndClosingTheOfferLosesTheLevelWithAReplayOffer()
	{
		Session.Play(game =>
		{
			ShortLevel(game, "\"MoveLimit\":1");
			Assert.Equal(4, Wealth.Get(WealthType.LIVES));
			int[] m = FindMove(game.Run("screen"), true);
			Tap(game, m[0], m[1]);
			Tap(game, m[2], m[3]);
			string screen = game.Run("frames 200", "screen");
			// Once out of moves, the game offers extra moves before ending the level.
			Assert.Contains("NameLabel \"Extra moves\"", screen);
			Assert.False(The.gameLogic.gameEnded);
			screen = game.Run("click BuySpellPopup/CloseButton", "frames 200", "screen");
			Assert.True(The.gameLogic.gameEnded);
			Assert.Contains("LoseLevelPopup", screen);
			Assert.Contains("failedMissionLabel \"No moves left!\"", screen);
			// Replay leads to the difficulty selector.
			screen = game.Run("click LoseLevelPopup/PlayButton", "frames 200", "screen");
			Assert.Contains("DifficultySelectorPopup", screen);
		});
	}

	[Fact]
	public void BuyingTheExtraMovesOfferLetsTheLevelGoOn()
	{
		Session.Play(game =>
		{
			ShortLevel(game, "\"MoveLimit\":1");
			int rubies = Wealth.Get(WealthType.RUBIES);
			int[] m = FindMove(game.Run("screen"), true);
			Tap(game, m[0], m[1]);
			Tap(game, m[2], m[3]);
			string screen = game.Run("frames 200", "click BuySpellPopup/BuyButton", "frames 200", "screen");
			Assert.False(The.gameLogic.gameEnded);
			// The offer costs 15 rubies and raises the move limit from 1 to 11.
			Assert.Equal(rubies - 15, Wealth.Get(WealthType.RUBIES));
			Assert.Equal(11, (int)The.gameLogic.MoveLimit);
			// No popup of any kind is left open.
			Assert.DoesNotContain("Popup", screen);
		});
	}

	[Fact]
	public void RunningOutOfTimeOffersExtraTimeAndClosingTheOfferLosesTheLevel()
	{
		Session.Play(game =>
		{
			// There is no move limit and two seconds on the clock, and 150 frames run the clock
			// out.
			ShortLevel(game, "\"MoveLimit\":0,\"TimeLimit\":2");
			string screen = game.Run("frames 150", "screen");
			Assert.Contains("NameLabel \"Extra time\"", screen);
			screen = game.Run("click BuySpellPopup/CloseButton", "frames 200", "screen");
			Assert.True(The.gameLogic.gameEnded);
			Assert.Contains("failedMissionLabel \"Time is up!\"", screen);
		});
	}

	[Fact]
	public void SwappingALineCandyWithAFantikBlastsThreeRowsAndThreeColumns()
	{
		Session.Play(game =>
		{
			ShortLevel(game, "\"MoveLimit\":5", "[{\"cells\":[{},{},{\"startItem\":\"LineHorizontal\",\"startColor\":\"Green0\"},{\"startItem\":\"Fantik\",\"startColor\":\"Yellow2\"}]}]");
			// A board line reads cell, kind, colour and number.
			Assert.Matches(@"(?m)^    2x0 LineCandy Green0 2$", game.Run("screen"));
			Tap(game, 2, 0);
			Tap(game, 3, 0);
			string screen = game.Run("frames 100", "screen");
			Assert.Equal(1, (int)The.gameLogic.moves);
			// Keeps only starting candies, those numbered below 25, and captures column and row
			// separately.
			List<Match> left = Regex.Matches(screen, @"^    (\d+)x(\d+) \w+ \w+ (\d+)$", RegexOptions.Multiline).Where(m => int.Parse(m.Groups[3].Value) < 25).ToList();
			Assert.NotEmpty(left);
			// None may remain in columns 1 to 3, nor anywhere in rows 0 and 1.
			Assert.All(left, m => Assert.True(m.Groups[1].Value != "1" && m.Groups[1].Value != "2" && m.Groups[1].Value != "3" && int.Parse(m.Groups[2].Value) >= 2, m.Value));
		});
	}

	[Fact]
	public void CheatKeysWinTheLevelWhileCheatsAreOn()
	{
		Session.Play(game =>
		{
			ShortLevel(game, "\"MoveLimit\":5");
			GlobalSetup.cheats = true;
			string screen = game.Run("key F11", "frames 600", "screen");
			Assert.Contains("WinLevelPopup", screen);
			Assert.True(ProgressLogic.IsLevelCompleted(The.level));
		});
	}

	[Fact]
	public void ABoosterIsBoughtForRubiesAndReportedThenUsedFromItsButtonAndWithTooFewRubiesItsButtonOpensTheShop()
	{
		// A game server is started so the purchase report can be checked in its logs after the
		// session.
		GameServer server = Session.StartServer();
		Session.Play(game =>
		{
			ShortLevel(game, "\"MoveLimit\":5");
			Assert.Contains("NameLabel \"Extra moves\"", game.Run("click GameGui/boosterPanel/AddMoves", "frames 30", "screen"));
			// Buying gives one AddMoves charge without casting it, so the move limit stays at 5.
			Assert.Matches("AddMoves\\n(.*\\n){3}      countLabel \"1\"", game.Run("click BuySpellPopup/BuyButton", "frames 60", "screen"));
			// The 20 starting rubies less 15 leave 5.
			Assert.Equal(5, Wealth.Get(WealthType.RUBIES));
			Assert.Equal(5, (int)The.gameLogic.MoveLimit);
			Assert.Contains("DescriptionLabel \"Gives you more moves\"", game.Run("click GameGui/boosterPanel/AddMoves", "frames 30", "screen"));
			string screen = game.Run("click SpellPopup/UseButton", "frames 60", "screen");
			Assert.Equal(15, (int)The.gameLogic.MoveLimit);
			Assert.Contains("moves \"15\"", screen);
			// With the charge used up, the button opens the buy popup again.
			Assert.Contains("BuySpellPopup\n  Icon [BoosterAddMoves]", game.Run("click GameGui/boosterPanel/AddMoves", "frames 30", "screen"));
			// Five rubies cannot pay the 15, so buying opens the shop instead, and neither rubies
			// nor charges change.
			Assert.Contains("BuyScreenNew\n  RubiesLabel \"5 [ruby]\"", game.Run("click BuySpellPopup/BuyButton", "frames 30", "screen"));
			Assert.Equal(5, Wealth.Get(WealthType.RUBIES));
			Assert.Equal(0, GlobalLogic.GetBoosterCount(SpellKind.AddMoves));
		}, server);
		server.Stop();
		// The report gives the booster, the level, the change and the ruby balance before and
		// after.
		Assert.Contains(server.Logs, log => log.Contains("\"item\":\"AddMoves\",\"level\":1,\"deltaAmount\":1,\"finalAmount\":1,\"startRubies\":20,\"deltaRubies\":15,\"finalRubies\":5"));
	}

	[Fact]
	public void AMatchClearsTheJellyUnderIt()
	{
		Session.Play(game =>
		{
			// Every cell of the 5x5 board has one layer of jelly.
			string row = "{\"cells\":[" + string.Join(",", Enumerable.Repeat("{\"cellKind\":\"Jelly1\"}", 5)) + "]}";
			ShortLevel(game, "\"MoveLimit\":5,\"WinCondition\":\"DestroyAllJelly\"", "[" + string.Join(",", Enumerable.Repeat(row, 5)) + "]");
			string screen = game.Run("screen");
			Assert.Contains("leftJellies \"Jelly left: 25\"", screen);
			int[] m = FindMove(screen, true);
			Tap(game, m[0], m[1]);
			Tap(game, m[2], m[3]);
			int left = int.Parse(Regex.Match(game.Run("frames 100", "screen"), "leftJellies \"Jelly left: (\\d+)\"").Groups[1].Value);
			// A match clears at least three cells, so at most 22 of the 25 jellies remain.
			Assert.InRange(left, 0, 22);
		});
	}

	// From the menu, loads a 5x5 level of one move that asks for far more points than a move can give, as the level popup does.
	internal static void ShortLevel(Session game, string limits, string rows = "[]")
	{
		game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
		// limits is spliced into the JSON as extra members, so it must be comma-separated pairs
		// without braces. When it names no WinCondition, Scores is added, and the 100000 target
		// keeps a score level from being won by a few moves. Rows and cells left out or given as
		// {} are filled by the game.
		LevelConfigAbstract level = LevelConfig.Deserialize("{\"IndexTotal\":1,\"Campaign\":\"FirstCampaign\",\"Index\":1,\"TargetScore\":100000," + limits + (limits.Contains("WinCondition") ? "" : ",\"WinCondition\":\"Scores\"") + ",\"rows\":" + rows + ",\"numberOfRows\":5,\"numberOfColumns\":5,\"numberOfColours\":4}", new UnityEngine.GameObject("Short"));
		// The level object is created before LoadLevel changes scenes and must survive that load.
		UnityEngine.Object.DontDestroyOnLoad(level.gameObject);
		The.scenesLogic.LoadLevel(level);
		// Runs 200 frames before returning, so the board is built before the caller's first tap.
		game.Run("frames 200");
	}

	internal static void Tap(Session game, int c, int r)
	{
		// Sends down and then up to the cell object, the same pair a click gives.
		game.Run("send GameLogic/Board/Cell" + c + "x" + r + " OnMouseDown", "send GameLogic/Board/Cell" + c + "x" + r + " OnMouseUp");
	}

	// A swap of two adjacent plain candies, read from the screen, that lines up three of a colour or (match false) does not: {c1, r1, c2, r2}.
	internal static int[] FindMove(string screen, bool match)
	{
		Dictionary<(int, int), string> board = new Dictionary<(int, int), string>();
		// Only Normal candies enter the map, so special items never take part in the search. A
		// later line for the same cell overwrites an earlier one.
		foreach (Match m in Regex.Matches(screen, @"^ +(\d+)x(\d+) Normal (\w+) \d+", RegexOptions.Multiline))
			board[(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value))] = m.Groups[3].Value;
		return FindMove(board, match);
	}

	// The same search on a board of colour names by cell.
	internal static int[] FindMove(Dictionary<(int, int), string> board, bool match)
	{
		// The keys are copied to a list, and only the neighbours to the right and below are tried,
		// so each adjacent pair is tried once.
		foreach (var a in board.Keys.ToList())
			foreach (var b in new[] { (a.Item1 + 1, a.Item2), (a.Item1, a.Item2 + 1) })
			{
				if (!board.ContainsKey(b))
					continue;
				// The swap is tried on a copy, so board stays unchanged between candidates.
				Dictionary<(int, int), string> t = new Dictionary<(int, int), string>(board) { [a] = board[b], [b] = board[a] };
				// For each swapped cell p and each axis (dx 0 along the row, 1 down the column), a
				// window of three cells starting 2, 1 or 0 cells before p must all hold p's
				// colour, and a cell missing from the map breaks the window. For example, take
				// greens at 0x0 and 1x0, red at 2x0 and green at 2x1. Swapping 2x0 with 2x1 puts
				// green at 2x0, and the window from k = -2 covers 0x0 to 2x0.
				bool lines = new[] { a, b }.Any(p => Enumerable.Range(0, 2).Any(dx => Enumerable.Range(-2, 3).Any(k => Enumerable.Range(k, 3).All(i => t.TryGetValue(dx == 0 ? (p.Item1 + i, p.Item2) : (p.Item1, p.Item2 + i), out string col) && col == t[p]))));
				if (lines == match)
					return new[] { a.Item1, a.Item2, b.Item1, b.Item2 };
			}
		// Null when no adjacent pair gives the result asked for.
		return null;
	}

	internal static List<CandyObject> Candies()
	{
		// Every active CandyObject in the loaded scenes, found without regard to the board.
		return UnityEngine.Object.FindObjectsOfType<CandyObject>().ToList();
	}

	// Rows of a 5x5 board where swapping 2x0 with 2x1 puts a green beside the green at 1x0, with the given cells at 0x0, 0x1, 3x0 and 2x3.
	const string Swap = "[{\"cells\":[{0},{\"startColor\":\"Green0\"},{\"startColor\":\"Red1\"},{2}]},{\"cells\":[{1},{\"startColor\":\"Red1\"},{\"startColor\":\"Green0\"}]},{\"cells\":[]},{\"cells\":[{},{},{3}]}]";

	internal static string Board(string at0x0, string at0x1, string at3x0, string at2x3)
	{
		// Each argument is a JSON cell object, such as {"startColor":"Green0"}, or {} for a cell
		// the game fills.
		return Swap.Replace("{0}", at0x0).Replace("{1}", at0x1).Replace("{2}", at3x0).Replace("{3}", at2x3);
	}
}
