/*
 * Counts itself in TotalNoOfMovingJellies from ManualStart until ClearContent, which also plays a
 * sound, adds score and spawns particles. The jelly dies with the candy under it and ignores
 * neighbour kills. It moves only through the static CheckMovingJelly pass.
 */
using System.Collections.Generic;
using UnityEngine;

// A jelly layer that, after every move, walks to a random neighbouring cell that holds a suitable candy.
public class MovingJelly : CellContent
{
	public override void ManualStart(Cell cell)
	{
		base.ManualStart(cell);
		The.gameLogic.TotalNoOfMovingJellies++;
	}

	public override void OnCandyKilled()
	{
		ClearContent();
	}

	public override void ClearContent()
	{
		SoundUtils.PlaySound(SoundFxManager.instance.JellyDestoryed, 1);
		The.gameLogic.AddScoreNoMult(ScoresSetup.jellyKill, gameObject, ColorKind.Random, false);
		The.gameLogic.TotalNoOfMovingJellies--;
		if (GamePrefabs.instance.jellyParticles)
		{
			Instantiate(GamePrefabs.instance.jellyParticles, transform.position, Quaternion.identity);
		}
		Kill();
	}

	public override bool CanMove()
	{
		return true;
	}

	public override void OnNeighbourKilled(int comboId)
	{
	}

	public override int GetEstimatedScore()
	{
		return 300;
	}

	public override int GetNeighbourEstimatedScore()
	{
		return 0;
	}

	public static void CheckMovingJelly()
	{
		// All jellies are collected before any move, so each one moves at most once per pass, even
		// when it lands on a cell visited later.
		var jellies = new List<MovingJelly>();
		foreach (Cell cell in The.gameLogic.cells)
		{
			if (cell.content is MovingJelly)
			{
				jellies.Add((MovingJelly)cell.content);
			}
		}
		foreach (MovingJelly jelly in jellies)
		{
			var targets = new List<Cell>();
			foreach (GameLogic.XY xy in GameLogic.Neighbours4)
			{
				Cell target = jelly.cell.GetNeighbourCell(xy.x, xy.y);
				// A target must be available and hold no content. Its candy must be suitable and
				// have that same cell as its own Cell.
				if (target != null && target.IsAvailable() && target.content == null && target.candy != null && target.candy.Cell == target && target.candy.SuitableForMovingJelly())
				{
					targets.Add(target);
				}
			}
			if (targets.Count > 0)
			{
				// Content is cleared on the old cell and set on the new one, so a later jelly in
				// the same pass sees that cell as taken. With no target the jelly stays where it
				// is.
				jelly.cell.content = null;
				jelly.cell = targets[The.gameLogic.RandomRange(0, targets.Count)];
				jelly.cell.content = jelly;
				jelly.transform.localPosition = jelly.cell.localPosition;
			}
		}
	}
}
