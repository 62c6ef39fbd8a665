using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class GameplayMoreTests
{
	[Fact]
	public void TheLifeSpentOnStartStaysLostAfterTheLevelIsLostAndTheServerSyncs()
	{
		Session.Play(game =>
		{
			ShortLevel(game, "\"MoveLimit\":1");
			Assert.Equal(4, Wealth.Get(WealthType.LIVES));
			int[] m = FindMove(game.Run("screen"), true);
			Tap(game, m[0], m[1]);
			Tap(game, m[2], m[3]);
			Assert.Contains("LoseLevelPopup", game.Run("frames 200", "click BuySpellPopup/CloseButton", "frames 400", "screen"));
			Assert.Equal(4, Wealth.Get(WealthType.LIVES));
			Assert.InRange(Wealth.GetSecondsTillNextWealthUpdate(WealthType.LIVES), 1700, 1800);
		});
	}

	// Row 0 reads Green Green Red over Red Red Green, so swapping 2x0 with 2x1 lines up green on row 0 and red on row 1.
	const string Swap = "[{\"cells\":[{0},{\"startColor\":\"Green0\"},{\"startColor\":\"Red1\"},{2}]},{\"cells\":[{1},{\"startColor\":\"Red1\"},{\"startColor\":\"Green0\"}]},{\"cells\":[]},{\"cells\":[{},{},{3}]}]";

	[Fact]
	public void AMatchedBonusMoveCandyAddsItsMovesAndABombExplodesWhenItsCountdownEnds()
	{
		Session.Play(game =>
		{
			ShortLevel(game, "\"MoveLimit\":5", Board("{\"startItem\":\"BonusTurn\",\"startColor\":\"Green0\",\"lives\":3}", "{}", "{}", "{\"startItem\":\"Bomb\",\"lives\":1}"));
			Assert.Single(Candies(), c => c is BombCandy);
			Tap(game, 2, 0);
			Tap(game, 2, 1);
			game.Run("frames 200");
			Assert.Equal(1, (int)The.gameLogic.moves);
			Assert.Equal(8, (int)The.gameLogic.MoveLimit);
			Assert.DoesNotContain(Candies(), c => c is BombCandy);
			Assert.True(The.gameLogic.score >= ScoresSetup.bonusCandyKill + ScoresSetup.bombStateDefused);
		});
	}

	[Fact]
	public void SwappingAMegaCandyClearsEveryCandyOfTheOtherColour()
	{
		Session.Play(game =>
		{
			ShortLevel(game, "\"MoveLimit\":5", "[{\"cells\":[{\"startItem\":\"Mega\"}]}]");
			ColorKind colour = Candies().Single(c => c.name.StartsWith("1x0 ")).GetColor();
			List<CandyObject> those = Candies().Where(c => c.GetKind() == ItemKind.Normal && c.GetColor() == colour).ToList();
			Assert.True(those.Count >= 3);
			Tap(game, 0, 0);
			Tap(game, 1, 0);
			game.Run("frames 200");
			Assert.Equal(1, (int)The.gameLogic.moves);
			Assert.DoesNotContain(Candies(), c => those.Contains(c) || c is MegaCandy);
		});
	}

	[Fact]
	public void AJokerStandsInForTheColourOfTheTwoCandiesItLinesUpWith()
	{
		Session.Play(game =>
		{
			ShortLevel(game, "\"MoveLimit\":5", Board("{\"startItem\":\"Joker\"}", "{\"startColor\":\"Yellow2\"}", "{\"startColor\":\"Yellow2\"}", "{}"));
			Tap(game, 2, 0);
			Tap(game, 2, 1);
			game.Run("frames 200");
			Assert.Equal(1, (int)The.gameLogic.moves);
			Assert.DoesNotContain(Candies(), c => c is JokerCandy);
		});
	}

	[Fact]
	public void AMatchNextToCremeClearsItAndWinsTheDestroyAllCremeLevel()
	{
		Session.Play(game =>
		{
			ShortLevel(game, "\"MoveLimit\":5,\"WinCondition\":\"DestroyAllCreme\"", Board("{\"startColor\":\"Green0\"}", "{\"startItem\":\"Creme1\"}", "{\"startItem\":\"Creme1\"}", "{}"));
			Tap(game, 2, 0);
			Tap(game, 2, 1);
			string screen = game.Run("frames 600", "screen");
			Assert.True(The.gameLogic.gameEnded);
			Assert.Contains("WinLevelPopup", screen);
		});
	}

	[Fact]
	public void ACagedCandyCannotBeSwappedButAMatchThroughItBreaksTheCage()
	{
		Session.Play(game =>
		{
			ShortLevel(game, "\"MoveLimit\":5", Board("{\"startColor\":\"Green0\",\"cage\":true}", "{}", "{}", "{}"));
			Assert.Contains("cagePrefab(Clone)", game.Run("screen"));
			Tap(game, 0, 0);
			Tap(game, 0, 1);
			game.Run("frames 60");
			Assert.Equal(0, (int)The.gameLogic.moves);
			Tap(game, 2, 0);
			Tap(game, 2, 1);
			Assert.DoesNotContain("cagePrefab(Clone)", game.Run("frames 200", "screen"));
		});
	}

	static string Board(string at0x0, string at0x1, string at3x0, string at2x3)
	{
		return Swap.Replace("{0}", at0x0).Replace("{1}", at0x1).Replace("{2}", at3x0).Replace("{3}", at2x3);
	}

	static List<CandyObject> Candies()
	{
		return UnityEngine.Object.FindObjectsOfType<CandyObject>().ToList();
	}

	static void ShortLevel(Session game, string limits, string rows = "[]")
	{
		game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
		LevelConfigAbstract level = LevelConfig.Deserialize("{\"IndexTotal\":1,\"Campaign\":\"FirstCampaign\",\"Index\":1,\"TargetScore\":100000," + limits + (limits.Contains("WinCondition") ? "" : ",\"WinCondition\":\"Scores\"") + ",\"rows\":" + rows + ",\"numberOfRows\":5,\"numberOfColumns\":5,\"numberOfColours\":4}", new UnityEngine.GameObject("Short"));
		UnityEngine.Object.DontDestroyOnLoad(level.gameObject);
		The.scenesLogic.LoadLevel(level);
		game.Run("frames 150");
	}

	static void Tap(Session game, int c, int r)
	{
		game.Run("send GameLogic/Board/Cell" + c + "x" + r + " OnMouseDown", "send GameLogic/Board/Cell" + c + "x" + r + " OnMouseUp");
	}

	static int[] FindMove(string screen, bool match)
	{
		Dictionary<(int, int), string> board = new Dictionary<(int, int), string>();
		foreach (Match m in Regex.Matches(screen, @"^ +(\d+)x(\d+) Normal (\w+) \d+", RegexOptions.Multiline))
			board[(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value))] = m.Groups[3].Value;
		foreach (var a in board.Keys.ToList())
			foreach (var b in new[] { (a.Item1 + 1, a.Item2), (a.Item1, a.Item2 + 1) })
			{
				if (!board.ContainsKey(b))
					continue;
				Dictionary<(int, int), string> t = new Dictionary<(int, int), string>(board) { [a] = board[b], [b] = board[a] };
				bool lines = new[] { a, b }.Any(p => Enumerable.Range(0, 2).Any(dx => Enumerable.Range(-2, 3).Any(k => Enumerable.Range(k, 3).All(i => t.TryGetValue(dx == 0 ? (p.Item1 + i, p.Item2) : (p.Item1, p.Item2 + i), out string col) && col == t[p]))));
				if (lines == match)
					return new[] { a.Item1, a.Item2, b.Item1, b.Item2 };
			}
		return null;
	}
}
