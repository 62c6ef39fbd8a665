/*
 * A candy that carries a bonus kind and amount. Being burned kills it at once, and the kill adds a
 * fixed score plus extra time or moves, depending on that kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class BonusCandy : NormalCandy {
    ItemKind type;
    int value;

    public void ManualStart(Cell cell, ColorKind color, CellConfig initialConfig, ItemKind type, int value) {
        // Stored before the base set-up runs, so they are in place once it does.
        this.value = value;
        this.type = type;
        ManualStart(cell, color, initialConfig);
    }


    public override ItemKind GetKind() {
        return type;
    }

    protected override IEnumerator BurnPrivate(bool scores, bool lineBurn, int comboId) {
        Kill(true, comboId);
        yield break;
    }

    public override void Kill(bool killNeighbours, int? comboId = default(int?), bool killJelly = true) {
        // This guard keeps the bonus from being granted twice for the same candy.
        if (killed || needToKill) return;
        base.Kill(killNeighbours, comboId, killJelly);
        The.gameLogic.AddScoreNoMult(ScoresSetup.bonusCandyKill, gameObject, GetColor(), true);


        // Kinds other than BonusTime and BonusTurn give only the score.
        switch (type) {
            case ItemKind.BonusTime:
                The.gameLogic.AddTime(value);
                break;
            case ItemKind.BonusTurn:
                The.gameLogic.AddMoves(value);
                break;
        }
    }

    public override int GetEstimatedScore() {
        return 100;
    }

    public override int GetScore() {
        return ScoresSetup.bonusCandyKill;
    }
}
