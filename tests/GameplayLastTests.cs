/*
 * These tests cover special-candy combinations, the first-level tutorial, the objectives popup and
 * the dev level. Each swaps on a short or real level and then reads the screen dump. Originals
 * parses that dump and keeps only the candies whose trailing number is below 25. Assertions can
 * therefore say which starting candies a blast spared, whatever has fallen in since.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class GameplayLastTests
{
	[Fact]
	public void SwappingTwoLineCandiesBlastsTheirRowAndColumn()
	{
		Session.Play(game =>
		{
			// Row 2 puts a horizontal line candy at 2x2 beside a vertical one at 3x2. Swapping
			// them needs no colour match.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5", "[{\"cells\":[]},{\"cells\":[]},{\"cells\":[{},{},{\"startItem\":\"LineHorizontal\",\"startColor\":\"Green0\"},{\"startItem\":\"LineVertical\",\"startColor\":\"Yellow2\"}]}]");
			GameplayTests.Tap(game, 2, 2);
			GameplayTests.Tap(game, 3, 2);
			string screen = game.Run("frames 150", "screen");
			Assert.Equal(1, (int)The.gameLogic.moves);
			List<string> left = Originals(screen);
			Assert.NotEmpty(left);
			// No starting candy from row 2, nor those from 2x3 and 2x4, may remain, but some
			// starting candies must survive.
			Assert.DoesNotContain(left, n => n.EndsWith("x2") || n == "2x3" || n == "2x4");
		});
	}

	[Fact]
	public void SwappingTwoFantiksBlastsFiveByFive()
	{
		Session.Play(game =>
		{
			// Two fantiks stand side by side at 2x2 and 3x2.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5", "[{\"cells\":[]},{\"cells\":[]},{\"cells\":[{},{},{\"startItem\":\"Fantik\",\"startColor\":\"Green0\"},{\"startItem\":\"Fantik\",\"startColor\":\"Yellow2\"}]}]");
			GameplayTests.Tap(game, 2, 2);
			GameplayTests.Tap(game, 3, 2);
			string screen = game.Run("frames 200", "screen");
			Assert.Equal(1, (int)The.gameLogic.moves);
			// On a 5x5 board the five-by-five blast leaves no starting candy.
			Assert.Empty(Originals(screen));
		});
	}

	[Fact]
	public void AMatchedFantikClearsItsThreeByThreeArea()
	{
		Session.Play(game =>
		{
			// The fantik is at 1x2. Swapping 2x2 with 2x3 lines up greens at 0x2, 1x2 and 2x2, and
			// reds in row 3.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5", "[{\"cells\":[]},{\"cells\":[]},{\"cells\":[{\"startColor\":\"Green0\"},{\"startItem\":\"Fantik\",\"startColor\":\"Green0\"},{\"startColor\":\"Red1\"}]},{\"cells\":[{\"startColor\":\"Red1\"},{\"startColor\":\"Red1\"},{\"startColor\":\"Green0\"}]}]");
			GameplayTests.Tap(game, 2, 2);
			GameplayTests.Tap(game, 2, 3);
			string screen = game.Run("frames 200", "screen");
			Assert.Equal(1, (int)The.gameLogic.moves);
			Assert.DoesNotContain(GameplayTests.Candies(), c => c is FantikCandy);
			List<string> left = Originals(screen);
			Assert.Contains("3x2", left);
			// Names use single digits, so n[0] is the column and n[2] the row. Nothing may remain
			// in columns 0-2, rows 1-3, which is the area around 1x2, while 3x2 outside it
			// survives.
			Assert.DoesNotContain(left, n => n[0] <= '2' && n[2] >= '1' && n[2] <= '3');
		});
	}

	[Fact]
	public void TheFirstLevelTutorialShowsItsStepAndEndsAfterTheMove()
	{
		Session.Play(game =>
		{
			// This test goes the player's way, from the agreement popup through the menu, instead
			// of using ShortLevel.
			string screen = game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60", "click MainMenuUi/playButton", "frames 200", "screen");
			Assert.Contains("tutorialFinger(Clone)", screen);
			Assert.Contains("text \"Swap two candies to line up three of a kind!\"", screen);
			// Any matching swap is taken; the tutorial finger must be gone once that move counts.
			int[] m = GameplayTests.FindMove(screen, true);
			GameplayTests.Tap(game, m[0], m[1]);
			GameplayTests.Tap(game, m[2], m[3]);
			screen = game.Run("frames 60", "screen");
			Assert.Equal(1, (int)The.gameLogic.moves);
			Assert.DoesNotContain("tutorialFinger(Clone)", screen);
		});
	}

	[Fact]
	public void TheObjectivesCanBeShownAgainDuringTheLevel()
	{
		Session.Play(game =>
		{
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5");
			Assert.DoesNotContain("MissionPopup", game.Run("screen"));
			string screen = game.Run("send GameGui ShowObjectives", "frames 30", "screen");
			Assert.Contains("MissionPopup\n  text \"Score 100000 points\"", screen);
		});
	}

	[Fact]
	public void TheScenesDevLevelIsPlayedStraightFromTheGameScene()
	{
		Session.Play(game =>
		{
			game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60");
			// With gameKind set to Dev, loading the Game scene directly must start DevLevel
			// without going through the menu.
			The.gameKind = GameKind.Dev;
			UnityEngine.Player.LoadScene("Game");
			string screen = game.Run("frames 150", "screen");
			Assert.Contains("\nDevLevel(Clone)\n", screen);
			Assert.Equal(36, Regex.Matches(screen, @"^    \d+x\d+ Normal ", RegexOptions.Multiline).Count);
			Assert.True(The.gameLogic.gameStarted);
			int[] m = GameplayTests.FindMove(screen, true);
			GameplayTests.Tap(game, m[0], m[1]);
			GameplayTests.Tap(game, m[2], m[3]);
			screen = game.Run("frames 60", "screen");
			Assert.Contains("moves \"19\"", screen);
		});
	}

	// Names (cell of creation) of the candies that were on the 5x5 board when it was built and are still there.
	static List<string> Originals(string screen)
	{
		// Each board line is four spaces, the cell name, two words and a number. The number, not
		// the cell the candy now stands on, decides whether the candy is original.
		return Regex.Matches(screen, @"^    (\d+x\d+) \w+ \w+ (\d+)$", RegexOptions.Multiline).Where(m => int.Parse(m.Groups[2].Value) < 25).Select(m => m.Groups[1].Value).ToList();
	}
}
