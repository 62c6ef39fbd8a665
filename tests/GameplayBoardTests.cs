/*
 * Each test loads a small 5x5 level through GameplayTests.ShortLevel and swaps two cells with a
 * pair of taps. It then lets the game run a fixed number of frames and checks where candies went,
 * which were destroyed and whether the level was won. Cells are named column x row, and row 0 is
 * the first row of the level JSON: normal gravity moves candies toward higher rows. At maps a cell
 * to the candy standing on it, which lets a test follow one candy object across a move. All
 * results are read back from shared game state: The.gameLogic, the scene's CandyObjects and the
 * screen dump returned by Run.
 */
using System.Linq;
using Xunit;

public class GameplayBoardTests
{
	[Fact]
	public void ATeleportPassesFallingCandiesFromItsSourceToItsTarget()
	{
		Session.Play(game =>
		{
			// Rows 0 and 1 hold the swap board: swapping 2x0 with 2x1 lines up greens 0x0-2x0 and
			// reds 0x1-2x1. Cell 1x0 generates nothing, so column 1 can be refilled only through
			// the teleport at 4x4, whose target is column 1, row 0.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5", "[{\"cells\":[{\"startColor\":\"Green0\"},{\"startColor\":\"Green0\",\"generator\":\"ForceDisabled\"},{\"startColor\":\"Red1\"}]},{\"cells\":[{\"startColor\":\"Red1\"},{\"startColor\":\"Red1\"},{\"startColor\":\"Green0\"}]},{\"cells\":[]},{\"cells\":[]},{\"cells\":[{},{},{},{},{\"teleport\":true,\"teleportColumn\":1,\"teleportRow\":0}]}]");
			CandyObject source = At(4, 4);
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
			game.Run("frames 200");
			// Both rows clear together, yet only the one swap counts as a move.
			Assert.Equal(1, (int)The.gameLogic.moves);
			// The candy from 4x4 enters column 1 at 1x0 and falls to 1x1, the lowest cleared cell
			// there, because 1x2 to 1x4 still hold candies.
			Assert.Same(source, At(1, 1));
		});
	}

	[Fact]
	public void UpwardGravityMakesCandiesFallUp()
	{
		Session.Play(game =>
		{
			// Every cell gets gravity Up, including the unset ones in rows 2 to 4, so candies move
			// toward row 0.
			string up = "\"gravity\":\"Up\"";
			string rest = "{\"cells\":[" + string.Join(",", Enumerable.Repeat("{" + up + "}", 5)) + "]}";
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5", "[{\"cells\":[{\"startColor\":\"Green0\"," + up + "},{\"startColor\":\"Green0\"," + up + "},{\"startColor\":\"Red1\"," + up + "},{" + up + "},{" + up + "}]},{\"cells\":[{\"startColor\":\"Red1\"," + up + "},{\"startColor\":\"Red1\"," + up + "},{\"startColor\":\"Green0\"," + up + "},{" + up + "},{" + up + "}]}," + rest + "," + rest + "," + rest + "]");
			// Column 0 loses 0x0 and 0x1 to the match, and its three lower candies each rise two
			// cells, so the candy from 0x4 ends at 0x2.
			CandyObject bottom = At(0, 4);
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
			game.Run("frames 200");
			Assert.Equal(1, (int)The.gameLogic.moves);
			Assert.Same(bottom, At(0, 2));
		});
	}

	[Fact]
	public void CandiesFallThroughAPassableGap()
	{
		// Passable gap: the candy at 1x1 drops through 1x2 to 1x4, the lowest cleared cell in
		// column 1.
		Session.Play(game => FallPastTheCellAt1x2(game, true, 4));
	}

	[Fact]
	public void CandiesDoNotFallThroughAHoleAndTheCellsBelowAreFilledDiagonally()
	{
		// Not passable: the candy stays at 1x1, so 1x3 and 1x4 can only be filled from the
		// neighbouring columns.
		Session.Play(game => FallPastTheCellAt1x2(game, false, 1));
	}

	// A match under the unavailable cell 1x2: the candy above it lands at row landing, and every other cell is filled again.
	static void FallPastTheCellAt1x2(Session game, bool passable, int landing)
	{
		// Rows 3 and 4 hold the swap board, so swapping 2x3 with 2x4 clears 0x3-2x3 and 0x4-2x4.
		// Row 2 marks 1x2 as unavailable, with passability set by the argument.
		GameplayTests.ShortLevel(game, "\"MoveLimit\":5", "[{\"cells\":[]},{\"cells\":[]},{\"cells\":[{},{\"isAvalable\":false,\"isPassable\":" + (passable ? "true" : "false") + "}]},{\"cells\":[{\"startColor\":\"Green0\"},{\"startColor\":\"Green0\"},{\"startColor\":\"Red1\"}]},{\"cells\":[{\"startColor\":\"Red1\"},{\"startColor\":\"Red1\"},{\"startColor\":\"Green0\"}]}]");
		// An unavailable cell has no cell object, which is also why At returns null there.
		Assert.Null(UnityEngine.GameObject.Find("GameLogic/Board/Cell1x2"));
		CandyObject above = At(1, 1);
		GameplayTests.Tap(game, 2, 3);
		GameplayTests.Tap(game, 2, 4);
		game.Run("frames 200");
		Assert.Equal(1, (int)The.gameLogic.moves);
		Assert.Same(above, At(1, landing));
		// i runs over all 25 cells as column i % 5 and row i / 5; a count of 24 means every cell
		// except 1x2 holds a candy after the refill.
		Assert.Equal(24, Enumerable.Range(0, 25).Count(i => At(i % 5, i / 5) != null));
	}

	[Fact]
	public void MakingTheShownLineCandyWinsTheShowTargetItemsLevel()
	{
		Session.Play(game =>
		{
			// After the swap, row 0 reads four greens and row 1 four reds. The ShowTargetItems
			// target asks for one line candy to be made.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5,\"WinCondition\":\"ShowTargetItems\",\"TargetCandies\":[{\"ItemKind\":\"LineCandy\",\"Count\":1}]", "[{\"cells\":[{\"startColor\":\"Green0\"},{\"startColor\":\"Green0\"},{\"startColor\":\"Red1\"},{\"startColor\":\"Green0\"}]},{\"cells\":[{\"startColor\":\"Red1\"},{\"startColor\":\"Red1\"},{\"startColor\":\"Green0\"},{\"startColor\":\"Red1\"}]}]");
			Assert.False(The.gameLogic.gameEnded);
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
			// Run returns the screen dump of its last command, so the popup check reads the state
			// after 600 frames.
			string screen = game.Run("frames 600", "screen");
			Assert.True(The.gameLogic.gameEnded);
			Assert.Contains("WinLevelPopup", screen);
		});
	}

	[Fact]
	public void AMatchOnTheMovingJellyWinsTheDestroyAllMovingJellyLevel()
	{
		Session.Play(game =>
		{
			// The moving jelly sits under 0x0, which lies in the green line of the swap.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5,\"WinCondition\":\"DestroyAllMovingJelly\"", "[{\"cells\":[{\"startColor\":\"Green0\",\"cellKind\":\"MovingJelly\"},{\"startColor\":\"Green0\"},{\"startColor\":\"Red1\"}]},{\"cells\":[{\"startColor\":\"Red1\"},{\"startColor\":\"Red1\"},{\"startColor\":\"Green0\"}]}]");
			Assert.Single(UnityEngine.Object.FindObjectsOfType<MovingJelly>());
			Assert.False(The.gameLogic.gameEnded);
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
			string screen = game.Run("frames 600", "screen");
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<MovingJelly>());
			Assert.True(The.gameLogic.gameEnded);
			Assert.Contains("WinLevelPopup", screen);
		});
	}

	[Fact]
	public void TheAddTimeBoosterGivesThirtySeconds()
	{
		Session.Play(game =>
		{
			GameplayTests.ShortLevel(game, "\"MoveLimit\":0,\"TimeLimit\":60");
			// One AddTime charge is granted, and using it must take the count back to zero.
			GlobalLogic.AddBoosterCount(SpellKind.AddTime, 1, true);
			game.Run("click GameGui/boosterPanel/AddTime", "frames 5", "click SpellPopup/UseButton", "frames 30");
			// The level's 60 seconds plus the booster's 30 give 90.
			Assert.Equal(90f, (float)The.gameLogic.TimeLimit);
			Assert.Equal(0, GlobalLogic.GetBoosterCount(SpellKind.AddTime));
		});
	}

	[Fact]
	public void ADummyCandyOutlivesALineBlastThroughItsRow()
	{
		Session.Play(game =>
		{
			// A horizontal line candy at 0x0 is part of the green match, and a dummy stands at 3x0
			// in the same row, in the path of the row blast.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5", "[{\"cells\":[{\"startItem\":\"LineHorizontal\",\"startColor\":\"Green0\"},{\"startColor\":\"Green0\"},{\"startColor\":\"Red1\"},{\"startItem\":\"Dummy\"}]},{\"cells\":[{\"startColor\":\"Red1\"},{\"startColor\":\"Red1\"},{\"startColor\":\"Green0\"}]}]");
			// beyond is whatever candy the game placed at 4x0, past the dummy. Its removal shows
			// that the blast reached the end of the row while the dummy survived.
			CandyObject dummy = GameplayTests.Candies().Single(c => c is DummyCandy), beyond = At(4, 0);
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
			game.Run("frames 200");
			Assert.Equal(1, (int)The.gameLogic.moves);
			Assert.Contains(dummy, GameplayTests.Candies());
			Assert.DoesNotContain(beyond, GameplayTests.Candies());
		});
	}

	[Fact]
	public void ThreeNegativeCandiesInALineMatchLikeOneColour()
	{
		Session.Play(game =>
		{
			// Negatives sit at 0x0, 1x0 and 2x1. Swapping 2x0 with 2x1 brings the third one into
			// row 0 beside the other two.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5", "[{\"cells\":[{\"startItem\":\"Negative\"},{\"startItem\":\"Negative\"},{\"startColor\":\"Green0\"}]},{\"cells\":[{},{},{\"startItem\":\"Negative\"}]}]");
			Assert.Equal(3, GameplayTests.Candies().Count(c => c is NegativeCandy && c.GetKind() == ItemKind.Negative));
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
			game.Run("frames 200");
			Assert.Equal(1, (int)The.gameLogic.moves);
			Assert.DoesNotContain(GameplayTests.Candies(), c => c is NegativeCandy);
		});
	}

	// The candy that sits on the given cell, or null.
	static CandyObject At(int c, int r)
	{
		// Cells are looked up by object name. An unavailable cell has no object, and then null is
		// returned without scanning any candies.
		UnityEngine.GameObject cell = UnityEngine.GameObject.Find("GameLogic/Board/Cell" + c + "x" + r);
		// Candies are matched to the cell by world position within 0.1 units, not by parent. A
		// candy still moving between cells therefore belongs to neither cell.
		return cell == null ? null : GameplayTests.Candies().FirstOrDefault(k => (cell.transform.position - k.transform.position).magnitude < 0.1f);
	}
}
