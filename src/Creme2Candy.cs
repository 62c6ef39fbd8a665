/*
 * Creme layer that, when its state is killed, scores cremeStateKill and refills its cell with a
 * candy of transformToKind.
 */
using UnityEngine;

class Creme2Candy : AbstractCremeCandy {
    private ItemKind transformToKind;

    public void ManualStart(Cell cell, ItemKind kind, ItemKind transformToKind) {
        this.transformToKind = transformToKind;
        base.ManualStart(cell, kind);
    }

    protected override void OnKill(int? comboId = null) {
        base.OnKill(comboId);
        // Cell is read before Kill so that the refill goes to the cell this candy held.
        var cell = Cell;
        if (cell == null) {
            Debug.LogError("Cell = null");
        }
        Kill(false, null, true);
        The.gameLogic.AddScoreNoMult(ScoresSetup.cremeStateKill, gameObject, GetColor(), true);
        if (cell != null) {
            cell.FillCandy(null, null, transformToKind, null, true, null);
        }
    }
}
