/*
 * Base for jelly contents that keeps the game's jelly total in step: starting one adds one, and
 * killing one subtracts one, scores it, plays a sound and spawns particles.
 */
using System;
using UnityEngine;

public abstract class AbstractJelly : CellContent {
	public override void ManualStart(Cell cell) {
		base.ManualStart(cell);
		The.gameLogic.TotalNoOfJellies++;
	}

	public override void Kill() {
		SoundUtils.PlaySound(SoundFxManager.instance.JellyDestoryed, 1);
		The.gameLogic.AddScoreNoMult(ScoresSetup.jellyKill, gameObject, ColorKind.Random, false);
		The.gameLogic.TotalNoOfJellies--;
		Instantiate(GamePrefabs.instance.jellyParticles, transform.position, Quaternion.identity);
		base.Kill();
	}
}
