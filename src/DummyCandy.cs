/*
 * Inert placeholder candy. It can swap with any partner yet never burns or activates, and it
 * reports kind Dummy with Random color.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DummyCandy : CandyObject {
    public void ManualStart(Cell cell) {
        base.ManualStart(cell);
    }

    public override bool CanSwap(CandyObject b, bool checkReady) {
        return true;
    }

    protected override bool ActivateOnSwapPrivate(CandyObject b) {
        return false;
    }

    /// <summary>
    /// Yields once and ends, so burning it does nothing beyond one frame.
    /// </summary>
    protected override IEnumerator BurnPrivate(bool scores, bool lineBurn, int comboId) {
        yield return null;
    }

    public override bool CanBurn() {
        return false;
    }

    public override void CheckBurnPrivate(bool forced) {
    }

    public override ItemKind GetKind() {
        return ItemKind.Dummy;
    }

    public override ColorKind GetColor() {
        return ColorKind.Random;
    }
}
