/*
 * Jelly with a layer count: any clearing destroys it and, if layers remain, puts a jelly with one
 * fewer layer in the same cell before the jelly check runs.
 */
using UnityEngine;

public class Jelly : AbstractJelly {
	private int layers;

	public virtual void ManualStart(Cell cell, int layers) {
		this.layers = layers;
		base.ManualStart(cell);
	}

	public override void OnCandyKilled() {
		ClearContent();
	}

	public override void ClearContent() {
		Kill();
		// For example, 3 layers leaves a 2-layer jelly, while a 1-layer jelly is simply gone.
		if (layers > 1) {
			cell.AddJelly(layers - 1);

		}
		
		The.gameLogic.CheckJelly();
	}

	public override int GetEstimatedScore() {
		return 200;
	}

	public override int GetNeighbourEstimatedScore() {
		return 0;
	}

	public override bool CanMove() {
		return true;
	}

	public override void OnNeighbourKilled(int comboId) {
	}
}
