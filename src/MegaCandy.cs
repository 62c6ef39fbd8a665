/*
 * Reuses the base candy lifecycle but overrides swapping, burning and colour, so each activation
 * shown here runs the Explode coroutine. Explode locks the candy and burns each qualifying board
 * candy one at a time with a short pause. It then unlocks and removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The colour bomb: swapped with a candy it burns every candy of that colour; swapped with another
// Mega candy it burns the whole board; blasted or exploded at the end it burns one colour on the board.
public class MegaCandy : CandyObject
{
	public void ManualStart(Cell cell)
	{
		// The creation effect spawns only when its prefab is assigned.
		base.ManualStart(cell);
		if (GamePrefabs.instance.megaCandyCreation)
		{
			Instantiate(GamePrefabs.instance.megaCandyCreation, transform.position, Quaternion.identity);
		}
	}

	public override bool CanSwap(CandyObject b, bool checkReady)
	{
		// Swappable with any partner, whatever the readiness check.
		return true;
	}

	protected override bool ActivateOnSwapPrivate(CandyObject b)
	{
		// The whole board is burned when the partner is another Mega or reports Random colour;
		// otherwise it burns the partner's colour plus the partner itself.
		StartCoroutine(Explode(b.GetColor(), b is MegaCandy || b.GetColor() == ColorKind.Random, b, The.gameLogic.GenerateComboId()));
		return true;
	}

	protected override IEnumerator BurnPrivate(bool scores, bool lineBurn, int comboId)
	{
		// Duplicates are kept, so commoner colours are likelier: if 6 of 10 coloured candies are
		// red, red is picked with chance 6/10.
		var colors = new List<ColorKind>();
		foreach (Cell cell in The.gameLogic.cells)
		{
			if (cell.candy is ColorCandy && cell.candy.GetColor() != ColorKind.Random)
			{
				colors.Add(cell.candy.GetColor());
			}
		}
		// With no coloured candy on the board the colour is Random, which then matches only pieces
		// that report Random.
		ColorKind color = colors.Count > 0 ? colors[The.gameLogic.RandomRange(0, colors.Count)] : ColorKind.Random;
		return Explode(color, false, null, comboId);
	}

	IEnumerator Explode(ColorKind color, bool all, CandyObject partner, int comboId)
	{
		activatedThis = true;
		Lock();
		if (GamePrefabs.instance.megaCandyExplosion)
		{
			Instantiate(GamePrefabs.instance.megaCandyExplosion, transform.position, Quaternion.identity);
		}
		foreach (Cell cell in The.gameLogic.cells)
		{
			CandyObject victim = cell.candy;
			// Skips itself and any cell or candy that refuses a Mega burn.
			if (victim != null && victim != this && cell.CanBurnCandy() && victim.CanBeKilledByMega() && (all || victim == partner || victim.GetColor() == color))
			{
				victim.BurnCoroutine(true, false, comboId);
				// The 0.05 s pause staggers the burns, so 20 victims take about one second before
				// the Mega removes itself.
				yield return new WaitForSeconds(0.05f);
			}
		}
		Unlock();
		CandyKill(false, true, true, comboId, true);
	}

	protected override bool CanExplodeInternal()
	{
		return true;
	}

	public override bool CanBurn()
	{
		// Returning false here, and the empty CheckBurnPrivate, keep it out of ordinary burn
		// checks.
		return false;
	}

	public override void CheckBurnPrivate(bool forced)
	{
	}

	public override ItemKind GetKind()
	{
		return ItemKind.Mega;
	}

	public override ColorKind GetColor()
	{
		// Reporting Random makes another Mega swapped with it take the whole-board branch through
		// the partner-colour test.
		return ColorKind.Random;
	}

	public override int GetEstimatedScore()
	{
		return 500;
	}
}
