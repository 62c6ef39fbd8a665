/*
 * Base for candies that carry one fixed color. The color is stored before the shared ManualStart
 * runs, and every match check, line length and affected-candy list is computed for that color. A
 * line burns when it holds at least three candies, counting this one.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ColorCandy : BaseColorCandy {
    internal ColorKind Color;

    protected void ManualStart(Cell cell, ColorKind color) {
        Color = color;
        ManualStart(cell);
    }

    public override void CheckBurnPrivate(bool forced) {
        CheckBurnPrivateWithColor(Color, forced);
    }

    protected override bool ActivateOnSwapPrivate(CandyObject b) {
        return false;
    }

    public override ColorKind GetColor() {
        return Color;
    }

    public override bool CanBurn() {
        return CanBurnWithColor(Color, false);
    }

    protected override bool CanBurnLine(bool checkReady = true) {
        return GetBurnLineLength(checkReady) >= 3;
    }

    /// <summary>
    /// GetMaxLine counts only the other candies, so two matching neighbours in a line give 1 + 2 =
    /// 3.
    /// </summary>
    protected override int GetBurnLineLength(bool checkReady = true) {
        return 1 + GetMaxLine(Color, checkReady);
    }

    protected override List<CandyObject> GetBurnAffectedCandies() {
        List<CandyObject> candies = GetMaxLineCandies(Color, true);
        candies.Add(this);
        return candies;
    }

    /// <summary>
    /// A candy that is already killed or marked to die matches no color.
    /// </summary>
    public override bool FitColor(ColorKind checkColor) {
        return !killed && !needToKill && Color == checkColor;
    }

    /// <summary>
    /// Moves the nearest SpriteRenderer in its parents to the Effects sorting layer at order 10;
    /// does nothing if none is found.
    /// </summary>
    protected void BringToFrontRenderer() {
        var spriteRenderer = NGUITools.FindInParents<SpriteRenderer>(gameObject);
        if (spriteRenderer != null) {
            spriteRenderer.sortingLayerName = "Effects";
            spriteRenderer.sortingOrder = 10;
        }
    }
}
