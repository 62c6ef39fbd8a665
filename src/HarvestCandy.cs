/*
 * Collectible candy of a fixed color that cannot be swapped, burned, shuffled or carried by moving
 * jelly. It leaves the board by harvest when its cell is a collector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HarvestCandy : CandyObject {

    internal ColorKind Color;

    public void ManualStart(Cell cell, ColorKind color) {
        Color = color;
        ManualStart(cell);
    }

    public override bool CanSwap(CandyObject b, bool checkReady) {
        return false;
    }

    protected override bool ActivateOnSwapPrivate(CandyObject b) {
        return false;
    }

    protected override IEnumerator BurnPrivate(bool scores, bool lineBurn, int comboId) {
        yield break;
    }

    public override bool CanBurn() {
        return false;
    }

    public override void CheckBurnPrivate(bool forced) {
    }

    public override ItemKind GetKind() {
        return ItemKind.Harvest;
    }

    public override ColorKind GetColor() {
        return Color;
    }

    /// <summary>
    /// Harvests as soon as its cell is a collector and returns true to report it; otherwise it
    /// returns false and stays.
    /// </summary>
    protected override bool CheckHarvest() {
        if (Cell.collector) {
            Harvest();
            return true;
        }
        return false;
    }

    public override bool SuitableForMovingJelly() {
        return false;
    }

    public override bool CanShuffle() {
        return false;
    }

    /// <summary>
    /// This fixed 10000 rates it far above Chocolate's at most 1000 or LineCandy's 100.
    /// </summary>
    public override int GetEstimatedScore() {
        return 10000;
    }

    public override int GetScore() {
        return ScoresSetup.harvestCandyCollect;
    }
}
