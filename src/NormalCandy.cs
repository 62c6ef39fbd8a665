/*
 * Plain scoring candy that remembers its starting cell config and can switch to double score.
 */
using UnityEngine;
using System.Collections;

public class NormalCandy : ColorCandy {

	private CellConfig initialConfig;

	private int doubleScore = 1;

	public void ManualStart (Cell cell, ColorKind color, CellConfig initialConfig)
	{
		this.initialConfig = initialConfig;
		ManualStart(cell, color);
	}

	public override ItemKind GetKind ()
	{
		return ItemKind.Normal;
	}

	public override bool ReplaceOnShuffle ()
	{
		// Only candies placed without a config, or with a random start color, report that they
		// should be replaced on shuffle.
		return initialConfig == null || initialConfig.startColor == ColorKind.Random;
	}

	public override int GetEstimatedScore ()
	{
		return 10;
	}

	public override int GetScore ()
	{
		return ScoresSetup.normalCandyKill * doubleScore;
	}

	public override void SetDoubleScore (bool active)
	{
		doubleScore = active ? 2 : 1;
	}

	protected override IEnumerator BurnPrivate (bool scores, bool lineBurn, int comboId)
	{
		if(scores)
		{
			The.gameLogic.AddScoreNoMult(ScoresSetup.normalCandyKill, gameObject, GetColor(), true);
		}

		Kill(true, comboId);

		// With double score on, a second award goes through AddScore, unlike the first, which goes
		// through AddScoreNoMult.
		if(scores && doubleScore > 1)
		{
			The.gameLogic.AddScore(ScoresSetup.normalCandyKill, gameObject, GetColor());
		}
		yield break;
	}
}
