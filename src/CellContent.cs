/*
 * Base for anything placed in a board cell: ManualStart must run first to link the cell, and Kill
 * empties the cell and destroys the object.
 */
using UnityEngine;

public abstract class CellContent : MonoBehaviour {
	private static int nameIndex = 0;
	internal Cell cell;

	// ignore combos with specified id
	protected int ignoreCombo;

	public virtual void ManualStart(Cell cell) {
		// The shared counter keeps names unique; for example, the third content started, a Jelly
		// at column 2 and row 5, is named "Jelly (2x5)2".
		name = string.Format("{0} ({1}x{2}){3}", GetType().Name, cell.column, cell.row, nameIndex++);
		this.cell = cell;
	}

	public abstract void OnCandyKilled();

	public abstract bool CanMove();

	public virtual void Kill() {
		cell.content = null;
		Destroy(gameObject);
	}

	public abstract void OnNeighbourKilled(int comboId);

	public void IgnoreCombo(int comboId) {
		ignoreCombo = comboId;
	}

	public abstract void ClearContent();
	public abstract int GetEstimatedScore();
	public abstract int GetNeighbourEstimatedScore();
}
