/*
 * These tests cover lives after a lost level, plus bonus, bomb, mega, joker, creme and cage items.
 * Most place their items with GameplayTests.Board, where swapping 2x0 with 2x1 completes a green
 * line across row 0 next to the cells 0x0, 0x1, 3x0 and 2x3. After each swap the game runs a fixed
 * number of frames. Results are then read from The.gameLogic, Wealth and the remaining
 * CandyObjects.
 */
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
			GameplayTests.ShortLevel(game, "\"MoveLimit\":1");
			// Four lives remain once the level has started, and losing it must not take a second
			// one.
			Assert.Equal(4, Wealth.Get(WealthType.LIVES));
			int[] m = GameplayTests.FindMove(game.Run("screen"), true);
			GameplayTests.Tap(game, m[0], m[1]);
			GameplayTests.Tap(game, m[2], m[3]);
			// The single move uses up the limit, and closing the extra-moves offer loses the
			// level.
			Assert.Contains("LoseLevelPopup", game.Run("frames 200", "click BuySpellPopup/CloseButton", "frames 400", "screen"));
			Assert.Equal(4, Wealth.Get(WealthType.LIVES));
			// The life timer is running, with 1700 to 1800 seconds left until the next life.
			Assert.InRange(Wealth.GetSecondsTillNextWealthUpdate(WealthType.LIVES), 1700, 1800);
		});
	}

	[Fact]
	public void AMatchedBonusMoveCandyAddsItsMovesAndABombExplodesWhenItsCountdownEnds()
	{
		Session.Play(game =>
		{
			// A bonus-move candy with 3 lives sits at 0x0 inside the green line, and a bomb with 1
			// life sits at 2x3.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5", GameplayTests.Board("{\"startItem\":\"BonusTurn\",\"startColor\":\"Green0\",\"lives\":3}", "{}", "{}", "{\"startItem\":\"Bomb\",\"lives\":1}"));
			Assert.Single(GameplayTests.Candies(), c => c is BombCandy);
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
			game.Run("frames 200");
			Assert.Equal(1, (int)The.gameLogic.moves);
			// The level's 5 moves plus the bonus candy's 3 give 8.
			Assert.Equal(8, (int)The.gameLogic.MoveLimit);
			Assert.DoesNotContain(GameplayTests.Candies(), c => c is BombCandy);
			Assert.True(The.gameLogic.score >= ScoresSetup.bonusCandyKill + ScoresSetup.bombStateDefused);
		});
	}

	[Fact]
	public void SwappingAMegaCandyClearsEveryCandyOfTheOtherColour()
	{
		Session.Play(game =>
		{
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5", "[{\"cells\":[{\"startItem\":\"Mega\"}]}]");
			// Candy names begin with the cell the candy was created on, so this is the candy the
			// mega at 0x0 is swapped with.
			ColorKind colour = GameplayTests.Candies().Single(c => c.name.StartsWith("1x0 ")).GetColor();
			// These candies are captured before the swap, and every one must be gone afterwards.
			List<CandyObject> those = GameplayTests.Candies().Where(c => c.GetKind() == ItemKind.Normal && c.GetColor() == colour).ToList();
			Assert.True(those.Count >= 3);
			GameplayTests.Tap(game, 0, 0);
			GameplayTests.Tap(game, 1, 0);
			game.Run("frames 200");
			Assert.Equal(1, (int)The.gameLogic.moves);
			Assert.DoesNotContain(GameplayTests.Candies(), c => those.Contains(c) || c is MegaCandy);
		});
	}

	[Fact]
	public void AJokerStandsInForTheColourOfTheTwoCandiesItLinesUpWith()
	{
		Session.Play(game =>
		{
			// The joker is at 0x0. After the swap it sits beside greens at 1x0 and 2x0, and the
			// yellows at 0x1 and 3x0 do not extend that line.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5", GameplayTests.Board("{\"startItem\":\"Joker\"}", "{\"startColor\":\"Yellow2\"}", "{\"startColor\":\"Yellow2\"}", "{}"));
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
			game.Run("frames 200");
			Assert.Equal(1, (int)The.gameLogic.moves);
			Assert.DoesNotContain(GameplayTests.Candies(), c => c is JokerCandy);
		});
	}

	[Fact]
	public void AMatchNextToCremeClearsItAndWinsTheDestroyAllCremeLevel()
	{
		Session.Play(game =>
		{
			// Creme sits at 0x1, below 0x0, and at 3x0, beside 2x0, so both touch the green line.
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5,\"WinCondition\":\"DestroyAllCreme\"", GameplayTests.Board("{\"startColor\":\"Green0\"}", "{\"startItem\":\"Creme1\"}", "{\"startItem\":\"Creme1\"}", "{}"));
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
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
			GameplayTests.ShortLevel(game, "\"MoveLimit\":5", GameplayTests.Board("{\"startColor\":\"Green0\",\"cage\":true}", "{}", "{}", "{}"));
			Assert.Contains("cagePrefab(Clone)", game.Run("screen"));
			// A swap involving the caged 0x0 must be refused, leaving moves at 0.
			GameplayTests.Tap(game, 0, 0);
			GameplayTests.Tap(game, 0, 1);
			game.Run("frames 60");
			Assert.Equal(0, (int)The.gameLogic.moves);
			// The regular swap puts 0x0 inside the green line, and that match must break the cage.
			GameplayTests.Tap(game, 2, 0);
			GameplayTests.Tap(game, 2, 1);
			Assert.DoesNotContain("cagePrefab(Clone)", game.Run("frames 200", "screen"));
		});
	}
}
