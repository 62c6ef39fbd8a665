/*
 * Plays small levels set up by GameplayTests.ShortLevel and checks two win conditions, an
 * immediate loss, mouse dragging and the cheat bot. Swap is a two-row cell layout whose {0} slot
 * each test fills, through string.Replace, with the cell for column 0 of row 0. Tapping 2,0 and
 * then 2,1 makes the swap its comment describes. The asserts then read the popup, the level
 * progress or the move count from the running game.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class GameplayAidTests
{
	// Row 0 reads Green Green Green-after-swap over Red Red Red-after-swap: swapping 2x0 with 2x1 lines up three greens and three reds.
	const string Swap = "[{\"cells\":[{0},{\"startColor\":\"Green0\"},{\"startColor\":\"Red1\"}]},{\"cells\":[{\"startColor\":\"Red1\"},{\"startColor\":\"Red1\"},{\"startColor\":\"Green0\"}]}]";

	[Fact]
	public void MatchingTheTargetCandiesWinsTheDestroyTargetItemsLevel()
	{
		Session.Play(game =>
		{
			// With {0} green, the swap lines up exactly three Normal Green0 candies in row 0. That
			// meets the target count of 3.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5,\"WinCondition\":\"DestroyTargetItems\",\"TargetCandies\":[{\"ItemKind\":\"Normal\",\"Color\":\"Green0\",\"Count\":3}]", Swap.Replace("{0}", "{\"startColor\":\"Green0\"}"));
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
			Assert.Contains("WinLevelPopup", game.Run("frames 600", "screen"));
			Assert.True(ProgressLogic.IsLevelCompleted(The.level));
		});
	}

	[Fact]
	public void MatchingTheLastChangelingWinsTheDestroyAllChangelingLevel()
	{
		Session.Play(game =>
		{
			// Here {0} is a green candy carrying a changeling, so the green line made by the swap
			// destroys the only changeling on the board.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5,\"WinCondition\":\"DestroyAllChangeling\"", Swap.Replace("{0}", "{\"startItem\":\"NormalWithChangeling\",\"startColor\":\"Green0\"}"));
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
			Assert.Contains("WinLevelPopup", game.Run("frames 600", "screen"));
		});
	}

	[Fact]
	public void ATargetNoCandyOnTheBoardOrGeneratorCanMeetLosesTheLevelAtOnce()
	{
		Session.Play(game =>
		{
			// The target asks for Harvest items. The game must end and show the lose popup within
			// 200 frames, with no move made.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5,\"WinCondition\":\"CollectTargetItems\",\"TargetCandies\":[{\"ItemKind\":\"Harvest\",\"Count\":3}]");
			string screen = game.Run("frames 200", "screen");
			Assert.True(The.gameLogic.gameEnded);
			Assert.Contains("LoseLevelPopup", screen);
		});
	}

	[Fact]
	public void DraggingACandyOntoItsNeighbourSwapsThem()
	{
		Session.Play(game =>
		{
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5", Swap.Replace("{0}", "{\"startColor\":\"Green0\"}"));
			// The mouse is put on cell 2,0 for OnMouseDown and moved onto cell 2,1 before
			// OnMouseDrag and OnMouseUp. That sequence must count as exactly one move.
			UnityEngine.Input.mousePosition = ScreenAt(2, 0);
			game.Run("send GameLogic/Board/Cell2x0 OnMouseDown");
			UnityEngine.Input.mousePosition = ScreenAt(2, 1);
			game.Run("send GameLogic/Board/Cell2x0 OnMouseDrag", "send GameLogic/Board/Cell2x0 OnMouseUp", "frames 100");
			Assert.Equal(1, (int)The.gameLogic.moves);
		});
	}

	[Fact]
	public void TheBotPlaysTheLevelByItself()
	{
		Session.Play(game =>
		{
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5");
			// Cheats are switched on before F2 is sent, so the key can start the bot. At least two
			// moves must follow within 300 frames.
			GlobalSetup.cheats = true;
			game.Run("key F2", "frames 300");
			Assert.True(The.gameLogic.moves >= 2);
		});
	}

	/// <summary>
	/// Finds the cell object named Cell{c}x{r} under the board and projects its world position
	/// through Camera.main. For example, ScreenAt(2, 1) looks up GameLogic/Board/Cell2x1.
	/// </summary>
	static UnityEngine.Vector3 ScreenAt(int c, int r)
	{
		return UnityEngine.Camera.main.WorldToScreenPoint(UnityEngine.GameObject.Find("GameLogic/Board/Cell" + c + "x" + r).transform.position);
	}

}
