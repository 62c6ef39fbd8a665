/*
 * Finds, scores and burns same-coloured lines around a candy. GetRun walks one direction from the
 * cell, GetMaxLine and GetMaxLineCandies join opposite runs into rows and columns, and
 * CheckBurnPrivateWithColor uses them to pre-kill, score and burn the matched candies, then
 * refills the cell with an earned special candy. CanSwap asks whether a swap would complete a
 * line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The match engine of every coloured candy: lines of three or more of one colour burn; a normal
// candy that completes four in a row becomes a line candy, five in a row or crossing lines a fantik.
public abstract class BaseColorCandy : CandyObject
{
	/// <summary>
	/// A killed or queued candy matches no colour, which ends any run through it.
	/// </summary>
	public virtual bool FitColor(ColorKind checkColor)
	{
		return !killed && !needToKill && GetColor() == checkColor;
	}

	protected virtual bool CanBurnLine(bool checkReady = true)
	{
		return GetBurnLineLength(checkReady) >= 3;
	}

	protected virtual int GetBurnLineLength(bool checkReady = true)
	{
		// The candy itself plus its longest same-coloured neighbour run; three or more can burn.
		return 1 + GetMaxLine(GetColor(), checkReady);
	}

	protected virtual List<CandyObject> GetBurnAffectedCandies()
	{
		List<CandyObject> candies = GetMaxLineCandies(GetColor(), true);
		candies.Add(this);
		return candies;
	}

	/// <summary>
	/// Collects neighbours at steps of (dx, dy) while each is a colour candy of that colour; with
	/// checkReady, a locked, unready or still-falling candy also ends the run. The candy itself is
	/// not included.
	/// </summary>
	List<CandyObject> GetRun(ColorKind color, int dx, int dy, bool checkReady)
	{
		var run = new List<CandyObject>();
		if (Cell == null)
		{
			return run;
		}
		for (int i = 1; ; i++)
		{
			var candy = GetNeighbour(dx * i, dy * i) as BaseColorCandy;
			if (candy == null || !candy.FitColor(color) || (checkReady && (!candy.IsUnlockedAndReadyInProgress() || candy.CanFallDown())))
			{
				return run;
			}
			run.Add(candy);
		}
	}

	public int GetMaxLine(ColorKind color, bool checkReady)
	{
		// Counts only neighbours: two to the left and one to the right give a horizontal count of
		// 3.
		int horizontal = GetRun(color, -1, 0, checkReady).Count + GetRun(color, 1, 0, checkReady).Count;
		int vertical = GetRun(color, 0, -1, checkReady).Count + GetRun(color, 0, 1, checkReady).Count;
		return Mathf.Max(horizontal, vertical);
	}

	public List<CandyObject> GetMaxLineCandies(ColorKind color, bool checkReady)
	{
		var horizontal = GetRun(color, -1, 0, checkReady);
		horizontal.AddRange(GetRun(color, 1, 0, checkReady));
		var vertical = GetRun(color, 0, -1, checkReady);
		vertical.AddRange(GetRun(color, 0, 1, checkReady));
		var candies = new List<CandyObject>();
		// An axis counts only when its neighbours make three with this candy, so an L or T shape
		// returns both arms.
		if (horizontal.Count >= 2)
		{
			candies.AddRange(horizontal);
		}
		if (vertical.Count >= 2)
		{
			candies.AddRange(vertical);
		}
		return candies;
	}

	public bool CanBurnWithColor(ColorKind color, bool checkReady)
	{
		return !killed && !needToKill && Cell != null && GetMaxLine(color, checkReady) >= 2;
	}

	public void CheckBurnPrivateWithColor(ColorKind color, bool forced)
	{
		if (!IsUnlockedAndReadyInProgress() || !CanBurnWithColor(color, true))
		{
			return;
		}
		// Duplicates are dropped, so no candy is pre-killed or burned twice.
		var candies = new List<CandyObject>(new HashSet<CandyObject>(GetBurnAffectedCandies()));
		int comboId = The.gameLogic.GenerateComboId();
		int horizontal = GetRun(color, -1, 0, true).Count + GetRun(color, 1, 0, true).Count;
		int vertical = GetRun(color, 0, -1, true).Count + GetRun(color, 0, 1, true).Count;
		// Counts exclude this candy. Five in a row through it gives 4 on one axis, and two
		// neighbours on each crossing axis give 2 and 2, both a fantik; four in a row gives 3 and
		// a line candy.
		bool fantik = horizontal >= 4 || vertical >= 4 || (horizontal >= 2 && vertical >= 2);
		bool line = !fantik && (horizontal >= 3 || vertical >= 3);
		foreach (var candy in candies)
		{
			candy.PreKillCandy(comboId, true);
		}
		// Only a Normal candy not spared by survivesCombo becomes the special candy, and it is
		// kept out of the burn below.
		bool special = (fantik || line) && GetKind() == ItemKind.Normal && !survivesCombo;
		Cell cell = Cell;
		// Score is normalCandyKill for each matched candy, this one included.
		The.gameLogic.AddScore(ScoresSetup.normalCandyKill * candies.Count, gameObject, color);
		foreach (var candy in candies)
		{
			// A candy with survivesCombo is spared once and loses the flag.
			if (candy.survivesCombo)
			{
				candy.survivesCombo = false;
			}
			else if (candy != this || !special)
			{
				candy.BurnCoroutine(false, false, comboId);
			}
		}
		if (special && !killed)
		{
			CandyKill(true, true, false, comboId, false);
		}
		// The cell was kept in a local before the kill and gets the special candy only when
		// nothing has taken its place; three horizontal neighbours give a Vertical line candy,
		// otherwise a Horizontal one.
		if (special && cell.candy == null)
		{
			if (fantik)
			{
				cell.FillCandy(candy: ItemKind.Fantik, color: color);
			}
			else
			{
				cell.AddLineCandy(color, horizontal >= 3 ? LineCandyOrientation.Vertical : LineCandyOrientation.Horizontal);
			}
		}
	}

	public override bool CanSwap(CandyObject b, bool checkReady)
	{
		if (killed || needToKill || Cell == null || b.Cell == null)
		{
			return false;
		}
		// The line check runs between two SpawnCandyTemp calls on the same pair of candies.
		The.gameLogic.SpawnCandyTemp(this, b);
		bool result = CanBurnLine(checkReady);
		The.gameLogic.SpawnCandyTemp(this, b);
		return result;
	}

	protected override IEnumerator BurnPrivate(bool scores, bool lineBurn, int comboId)
	{
		if (scores)
		{
			The.gameLogic.AddScoreNoMult(GetScore(), gameObject, GetColor(), true);
		}
		Kill(true, comboId);
		yield break;
	}

	public override int GetScore()
	{
		return ScoresSetup.normalCandyKill;
	}
}
