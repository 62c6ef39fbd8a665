/*
 * These tests cover the no-move shuffle and hint, the pause menu and the booster buttons. Each
 * drives a short level with scripted clicks, key presses and frame runs. It then reads back the
 * screen dump, Time.timeScale, booster counts or candy transforms. A hint is detected as a candy
 * whose localScale differs from Vector3.one while it pulses. FindMove here rebuilds the colour
 * board from candy positions rather than from screen text, then passes it to
 * GameplayTests.FindMove for the swap search.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class GameplayBoosterTests
{
	[Fact]
	public void ABoardWithNoMoveIsShuffledUntilOneExistsAndThenTheHintPairPulses()
	{
		Session.Play(game =>
		{
			// Colour (column + 2*row) mod 4 leaves no swap that lines up three.
			string rows = "[" + string.Join(",", Enumerable.Range(0, 5).Select(r => "{\"cells\":[" + string.Join(",", Enumerable.Range(0, 5).Select(c => "{\"startColor\":\"" + (ColorKind)((c + 2 * r) % 4 + 1) + "\"}")) + "]}")) + "]";
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5", rows);
			// The starting board has no move, so the Shuffle banner is on screen right after
			// loading.
			Assert.Contains("BigText \"Shuffle!\"", game.Run("screen"));
			Assert.Null(FindMove());
			// Within 150 frames the shuffle has finished and left at least one matching swap.
			game.Run("frames 150");
			Assert.NotNull(FindMove());
			Assert.False(The.gameLogic.gameEnded);
			game.Run("frames 80");
			// After 80 more frames exactly two candies, the hint pair, are off unit scale.
			Assert.Equal(2, UnityEngine.GameObject.Find("GameLogic/Board").GetComponentsInChildren<CandyObject>().Count(c => c.transform.localScale != UnityEngine.Vector3.one));
		});
	}

	[Fact]
	public void PausingStopsTheClockClosingResumesAndGoingToTheMenuGivesUpTheLevel()
	{
		Session.Play(game =>
		{
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5");
			// Pausing shows the level's objective and stops game time by setting timeScale to 0.
			Assert.Contains("missionLabel \"Score 100000 points\"", game.Run("click GameGui/topPanel/pauseButton", "frames 20", "screen"));
			Assert.Equal(0f, UnityEngine.Time.timeScale);
			Assert.DoesNotContain("LevelPausePopup", game.Run("click LevelPausePopup/CloseButton", "frames 20", "screen"));
			Assert.Equal(1f, UnityEngine.Time.timeScale);
			Assert.False(The.gameLogic.gameEnded);
			// Pausing again and choosing the map ends the level as given up.
			Assert.Contains("loseTextLabel \"You gave up the level\"", game.Run("click GameGui/topPanel/pauseButton", "frames 20", "click LevelPausePopup/ToMapButton", "frames 20", "screen"));
			Assert.True(The.gameLogic.gameEnded);
			// Within 300 more frames the lose popup appears with the same reason.
			Assert.Contains("failedMissionLabel \"You gave up the level\"", game.Run("frames 300", "screen"));
			Assert.Contains("WorldMapPopup\n  Header \"First campaign\"", game.Run("click LoseLevelPopup/ToMapButton", "frames 30", "screen"));
			Assert.Contains("CampaignMap", game.Run("click WorldMapPopup/MapButton", "frames 200", "screen"));
		});
	}

	[Fact]
	public void TimeFreezeShuffleJokerMegaAndKillerBoostersEachWorkAndUseUpOne()
	{
		Session.Play(game =>
		{
			// This is a time level, so TimeFreeze has a running clock to act on.
			GameplayTests.ShortLevel(game, "\"TimeLimit\":60");
			// Two charges of each booster are granted, so each single use below must leave exactly
			// one.
			foreach (SpellKind s in new[] { SpellKind.TimeFreeze, SpellKind.Shuffle, SpellKind.Joker, SpellKind.Mega, SpellKind.Killer })
				GlobalLogic.AddBoosterCount(s, 2, true);
			float t0 = The.gameLogic.passedTime;
			Booster(game, "TimeFreeze");
			// Across the booster's 5 + 60 frames, passedTime may grow by only 0.5 to 1.05 seconds.
			Assert.InRange(The.gameLogic.passedTime - t0, 0.5f, 1.05f);
			int score = The.gameLogic.score;
			Booster(game, "Shuffle");
			// A shuffle must leave the score unchanged.
			Assert.Equal(score, (int)The.gameLogic.score);
			// In the dump, board lines are indented four spaces and read cell, kind, colour. Joker
			// must leave five Joker lines and Mega one Mega line.
			Assert.Equal(5, Regex.Matches(Booster(game, "Joker"), @"^    \d+x\d+ Joker ", RegexOptions.Multiline).Count);
			Assert.Single(Regex.Matches(Booster(game, "Mega"), @"^    \d+x\d+ Mega ", RegexOptions.Multiline));
			game.Run("click GameGui/boosterPanel/Killer", "frames 5", "click SpellPopup/UseButton", "frames 5");
			// The candy on 2x2 is captured before the Killer tap so that its fate can be checked
			// afterwards.
			CandyObject victim = UnityEngine.GameObject.Find("GameLogic/Board").GetComponentsInChildren<CandyObject>().First(c => (UnityEngine.GameObject.Find("GameLogic/Board/Cell2x2").transform.position - c.transform.position).magnitude < 0.1f);
			game.Run("send GameLogic/Board/Cell2x2 OnMouseDown", "send GameLogic/Board/Cell2x2 OnMouseUp", "frames 60");
			// Unity's overloaded == reports a destroyed object as null while the C# reference
			// still exists, so Assert.Null would not see the kill.
			Assert.True(victim == null);
			foreach (SpellKind s in new[] { SpellKind.TimeFreeze, SpellKind.Shuffle, SpellKind.Joker, SpellKind.Mega, SpellKind.Killer })
				Assert.Equal(1, GlobalLogic.GetBoosterCount(s));
		});
	}

	[Fact]
	public void ABoosterTutorialStepShowsItsTextAndButtonAndEndsWhenThatBoosterIsCast()
	{
		Session.Play(game =>
		{
			// The tutorial step points at AddMoves, and the free booster supplies the one charge
			// it needs.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5,\"tutorial\":[{\"tutorialKind\":\"BoosterTutorial\",\"spellTutorial\":\"AddMoves\"}],\"freeBoosters\":[{\"spellKind\":\"AddMoves\",\"count\":1}]");
			string screen = game.Run("screen");
			Assert.Contains("  tutorialScreen\n    text \"Tap the booster to use it!\"", screen);
			Assert.Contains("countLabel \"1\"\n      highlightedState", screen);
			// Six icons show as disabled during the tutorial step.
			Assert.Equal(6, Regex.Matches(screen, "disabledIcon").Count);
			screen = game.Run("click GameGui/boosterPanel/AddMoves", "frames 30", "click SpellPopup/UseButton", "frames 60", "screen");
			// Casting adds 10 moves to the level's 5.
			Assert.Contains("moves \"15\"", screen);
			Assert.DoesNotContain("tutorialScreen", screen);
			Assert.DoesNotContain("disabledIcon", screen);
		});
	}

	[Fact]
	public void TheBestHintCheatKeyPulsesTheSwapWorthMoreOfTheTwoOnTheBoard()
	{
		Session.Play(game =>
		{
			// On (column + 2*row) mod 4 colours, a green at 1x0 lets 2x0-2x1 line up three greens; a red line candy
			// at 0x3 lets 0x3-1x3 line up three reds and sweep row 3 too, which the game values more.
			string rows = "[" + string.Join(",", Enumerable.Range(0, 5).Select(r => "{\"cells\":[" + string.Join(",", Enumerable.Range(0, 5).Select(c => "{" + (c == 0 && r == 3 ? "\"startItem\":\"LineHorizontal\"," : "") + "\"startColor\":\"" + (ColorKind)((c == 1 && r == 0 ? 0 : c == 0 && r == 3 ? 1 : (c + 2 * r) % 4) + 1) + "\"}")) + "]}")) + "]";
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5", rows);
			// Cheats are turned on before F7 is pressed, and the 80 frames that follow let the
			// hint start pulsing.
			GlobalSetup.cheats = true;
			game.Run("key F7", "frames 80");
			UnityEngine.Vector3[] pulsing = UnityEngine.GameObject.Find("GameLogic/Board").GetComponentsInChildren<CandyObject>().Where(c => c.transform.localScale != UnityEngine.Vector3.one).Select(c => c.transform.position).ToArray();
			Assert.Equal(2, pulsing.Length);
			// Both pulsing positions must be the cells of the line-candy swap, 0x3 and 1x3, and
			// not the plain green swap at 2x0-2x1.
			Assert.All(new[] { "Cell0x3", "Cell1x3" }, n => Assert.Contains(pulsing, p => (UnityEngine.GameObject.Find("GameLogic/Board/" + n).transform.position - p).magnitude < 0.1f));
		});
	}

	static string Booster(Session game, string spell)
	{
		// Opens the booster's popup, casts it, waits 60 frames and returns the screen dump.
		return game.Run("click GameGui/boosterPanel/" + spell, "frames 5", "click SpellPopup/UseButton", "frames 60", "screen");
	}

	// The board as it stands: each candy's colour at the cell it sits on.
	static int[] FindMove()
	{
		// Each candy is tested against all 25 cell positions; a candy between cells matches none.
		Dictionary<(int, int), string> board = new Dictionary<(int, int), string>();
		foreach (CandyObject candy in UnityEngine.GameObject.Find("GameLogic/Board").GetComponentsInChildren<CandyObject>())
			for (int c = 0; c < 5; c++)
				for (int r = 0; r < 5; r++)
					if ((UnityEngine.GameObject.Find("GameLogic/Board/Cell" + c + "x" + r).transform.position - candy.transform.position).magnitude < 0.1f)
						board[(c, r)] = candy.GetColor().ToString();
		// Twenty-five entries means every cell holds one settled candy before the search begins.
		Assert.Equal(25, board.Count);
		// Returns the first matching swap as {c1, r1, c2, r2}, or null when there is none.
		return GameplayTests.FindMove(board, true);
	}
}
