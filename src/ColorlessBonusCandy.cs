/*
 * Bonus candy with no color whose item kind is set at start. The player cannot swap or move it,
 * and killing one of kind BonusBooster grants value boosters of boosterType.
 */
using UnityEngine;

public class ColorlessBonusCandy : BonusCandy {
    private ItemKind type;
    private SpellKind boosterType;
    private int value;

    public void ManualStart(Cell cell, CellConfig initialConfig, ItemKind type, SpellKind boosterType, int value) {
        this.type = type;
        this.value = value;
        this.boosterType = boosterType;
        ManualStart(cell, ColorKind.Random, initialConfig);
    }

    public override bool CanSwap(CandyObject b, bool checkReady) {
        return false;
    }

    public override bool CanMoveUser() {
        return false;
    }

    public override ItemKind GetKind() {
        return type;
    }

    public override void Kill(bool killNeighbours, int? comboId = null, bool killJelly = true) {
        // Already dead or dying candies return here, so the reward is not reached a second time.
        if (killed || needToKill) return;
        base.Kill(killNeighbours, comboId, killJelly);
        switch (type) {
            case ItemKind.BonusBooster: {
                GlobalLogic.AddBoosterCount(boosterType, value, true);
                break;
            }
        }
    }
}
