/*
 * These tests cover cake, chocolate, changeling, gold, harvest and time-bonus items on short 5x5
 * levels. Most build on GameplayTests.Board, or on Corner, which adds a row 4 and puts one item at
 * 4x4, away from the match. After a swap or booster cast and a fixed frame run, each test checks
 * the remaining CandyObjects, The.gameLogic, the gold held in The.progress or the screen dump.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class GameplaySpecialTests
{
	[Fact]
	public void AMatchBesideACakeTakesOneOfItsEightLives()
	{
		Session.Play(game =>
		{
			// Row 0 is the green line, and the cake at 0x1 lies under 0x0, next to the match.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5", "[{\"cells\":[{\"startColor\":\"Green0\"},{\"startColor\":\"Green0\"},{\"startColor\":\"Red1\"}]},{\"cells\":[{\"startItem\":\"Cake\"},{},{\"startColor\":\"Green0\"}]}]");
			CakeCandy cake = (CakeCandy)GameplayTests.Candies().Single(c => c is CakeCandy);
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
			game.Run("frames 200");
			Assert.Equal(1, (int)The.gameLogic.moves);
			Assert.Contains(cake, GameplayTests.Candies());
			// Records whether the renderer on each of the cake's first eight children is enabled.
			List<bool> shown = Enumerable.Range(0, 8).Select(i => cake.transform.GetChild(i).GetComponent<UnityEngine.Renderer>().enabled).ToList();
			Assert.False(shown[0]);
			// After one hit the first renderer is hidden and exactly one of the eight is shown.
			Assert.Single(shown, true);
			Assert.True(The.gameLogic.score >= ScoresSetup.cakeCandyHurt);
		});
	}

	[Fact]
	public void EightKillerHitsDestroyTheCakeAndWinTheDestroyAllCakeCandyLevel()
	{
		Session.Play(game =>
		{
			// A lone cake stands at 0x0, and eight Killer charges are granted for it.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5,\"WinCondition\":\"DestroyAllCakeCandy\"", "[{\"cells\":[{\"startItem\":\"Cake\"}]}]");
			GlobalLogic.AddBoosterCount(SpellKind.Killer, 8, true);
			string screen = game.Run("screen");
			Assert.Contains("leftPyramids \"Pyramids left: 1\"", screen);
			for (int i = 0; i < 8; i++)
			{
				Assert.Single(GameplayTests.Candies(), c => c is CakeCandy);
				Assert.False(The.gameLogic.gameEnded);
				// Each pass casts Killer and taps 0x0. The checks at the top of the loop show that
				// the cake outlasts the first seven hits.
				screen = game.Run("click GameGui/boosterPanel/Killer", "frames 5", "click SpellPopup/UseButton", "frames 5", "send GameLogic/Board/Cell0x0 OnMouseDown", "send GameLogic/Board/Cell0x0 OnMouseUp", "frames 60", "screen");
			}
			Assert.Contains("leftPyramids \"Pyramids left: 0\"", screen);
			Assert.DoesNotContain(GameplayTests.Candies(), c => c is CakeCandy);
			Assert.Contains("WinLevelPopup", game.Run("frames 600", "screen"));
		});
	}

	[Fact]
	public void AMatchBesideChocolateDestroysItAndWinsTheDestroyAllChocolateLevel()
	{
		Session.Play(game =>
		{
			// Chocolate sits at 0x1 and 3x0, both next to the green line.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5,\"WinCondition\":\"DestroyAllChocolate\"", GameplayTests.Board("{\"startColor\":\"Green0\"}", "{\"startItem\":\"Chocolate\"}", "{\"startItem\":\"Chocolate\"}", "{}"));
			Assert.Equal(2, GameplayTests.Candies().Count(c => c is Chocolate));
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
			string screen = game.Run("frames 600", "screen");
			Assert.DoesNotContain(GameplayTests.Candies(), c => c is Chocolate);
			Assert.True(The.gameLogic.gameEnded);
			Assert.Contains("WinLevelPopup", screen);
		});
	}

	[Fact]
	public void ChocolateEatsANeighbourAfterAMoveThatLeavesItAlone()
	{
		Session.Play(game =>
		{
			// Chocolate sits at 4x4, well away from the swap.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5,\"WinCondition\":\"DestroyAllChocolate\"", Corner("{\"startItem\":\"Chocolate\"}"));
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
			game.Run("frames 200");
			// Untouched by the move, the chocolate takes over a neighbour, so two chocolates now
			// stand.
			Assert.Equal(2, GameplayTests.Candies().Count(c => c is Chocolate));
			Assert.False(The.gameLogic.gameEnded);
		});
	}

	[Fact]
	public void AChangelingTurnsIntoACandyDrawnFromItsWeightsAfterAMove()
	{
		Session.Play(game =>
		{
			// A single weight of 1 makes the draw certain: an orange normal candy.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5,\"ChangelingWeights\":[{\"candy\":\"Normal\",\"color\":\"Orange4\",\"weight\":1}]", Corner("{\"startItem\":\"NormalWithChangeling\",\"startColor\":\"Yellow2\"}"));
			// IsChangeling picks out the candy both before and after the change.
			CandyObject before = GameplayTests.Candies().Single(c => The.gameLogic.IsChangeling(c));
			UnityEngine.Vector3 at = before.transform.localPosition;
			Assert.Equal(ColorKind.Yellow2, before.GetColor());
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
			game.Run("frames 200");
			CandyObject after = GameplayTests.Candies().Single(c => The.gameLogic.IsChangeling(c));
			Assert.DoesNotContain(before, GameplayTests.Candies());
			Assert.Equal(ColorKind.Orange4, after.GetColor());
			// The new candy takes the old one's local position.
			Assert.Equal(at, after.transform.localPosition);
			Assert.True(The.gameLogic.IsUnlocked());
		});
	}

	[Fact]
	public void AGoldCandyBlastedByALineCandyPaysOneGold()
	{
		Session.Play(game =>
		{
			// A horizontal line candy at 0x0 is in the green line and gold is at 3x0, so the row
			// blast reaches the gold.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5", GameplayTests.Board("{\"startItem\":\"LineHorizontal\",\"startColor\":\"Green0\"}", "{}", "{\"startItem\":\"Gold\"}", "{}"));
			int gold = The.progress.GetCurrentGold();
			Assert.Single(GameplayTests.Candies(), c => c is GoldCandy);
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
			game.Run("frames 200");
			Assert.DoesNotContain(GameplayTests.Candies(), c => c is GoldCandy);
			Assert.Equal(gold + 1, The.progress.GetCurrentGold());
		});
	}

	[Fact]
	public void AHarvestThatFallsOntoACollectorIsCollectedAndWinsTheLevel()
	{
		Session.Play(game =>
		{
			// The harvest is at 0x0, above the collector at 0x1. Swapping 2x1 with 2x2 lines up
			// greens at 0x1, 1x1 and 2x1, and the harvest falls onto the collector.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5,\"WinCondition\":\"CollectTargetItems\",\"TargetCandies\":[{\"ItemKind\":\"Harvest\",\"Count\":1}]", "[{\"cells\":[{\"startItem\":\"Harvest\"}]},{\"cells\":[{\"startColor\":\"Green0\",\"collector\":true},{\"startColor\":\"Green0\"},{\"startColor\":\"Red1\"}]},{\"cells\":[{},{},{\"startColor\":\"Green0\"}]}]");
			Assert.Single(GameplayTests.Candies(), c => c is HarvestCandy);
			GameplayTests.Tap(game, 2, 1);
			GameplayTests.Tap(game, 2, 2);
			string screen = game.Run("frames 600", "screen");
			Assert.DoesNotContain(GameplayTests.Candies(), c => c is HarvestCandy);
			Assert.True(The.gameLogic.gameEnded);
			Assert.Contains("WinLevelPopup", screen);
		});
	}

	[Fact]
	public void AMatchedTimeBonusCandyAddsItsSeconds()
	{
		Session.Play(game =>
		{
			// A time-bonus candy with 7 lives sits at 0x0 inside the green line.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":0,\"TimeLimit\":60", GameplayTests.Board("{\"startItem\":\"BonusTime\",\"startColor\":\"Green0\",\"lives\":7}", "{}", "{}", "{}"));
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
			game.Run("frames 100");
			// The level's 60 seconds plus the candy's 7 give 67.
			Assert.Equal(67f, (float)The.gameLogic.TimeLimit);
		});
	}


	// The swap board with a green 0x0 and the given cell at 4x4, far from the match.
	static string Corner(string at4x4)
	{
		// TrimEnd strips only the final ] of Board's rows, which end in ]}], leaving ]}. The
		// appended row 4, with four empty cells and then the given one, closes the array again, so
		// the item lands at 4x4.
		return GameplayTests.Board("{\"startColor\":\"Green0\"}", "{}", "{}", "{}").TrimEnd(']') + ",{\"cells\":[{},{},{},{}," + at4x4 + "]}]";
	}
}
