/*
 * Wildcard candy that fits any color. Its match checks borrow the colors of its orthogonal
 * ColorCandy neighbours and measure the line of each such color through itself. Neighbours of
 * other kinds are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class JokerCandy : BaseColorCandy {
    public void ManualStart(Cell cell) {
        base.ManualStart(cell);
    }

    public override ItemKind GetKind() {
        return ItemKind.Joker;
    }

    public override ColorKind GetColor() {
        return ColorKind.Random;
    }

    protected override bool ActivateOnSwapPrivate(CandyObject b) {
        return false;
    }

    protected override bool CanBurnLine(bool checkReady) {
        return GetBurnLineLength(checkReady) >= 3;
    }

    /// <summary>
    /// The result comes from the last neighbour in Neighbours4 order whose line has at least two
    /// others, not from the longest line. If left gives 2 and then up gives 3, the length is 4; if
    /// left gives 3 and then up gives 2, the length is 3. Zero means there is no usable line.
    /// </summary>
    protected override int GetBurnLineLength(bool checkReady) {
        ColorCandy candyObject;
        int length = 0;
        foreach (var xY in GameLogic.Neighbours4)
        {
            candyObject = GetNeighbour(xY.x, xY.y) as ColorCandy;
            if (candyObject != null) {
                int maxLine = GetMaxLine(candyObject.Color, true);
                if (maxLine >= 2) {
                    length = maxLine + 1;
                }
            }
        }
        return length;
    }

    /// <summary>
    /// Same rule as the length: the list of the last qualifying neighbour wins, with this candy
    /// appended, and the result is empty if none qualifies.
    /// </summary>
    protected override List<CandyObject> GetBurnAffectedCandies() {
        ColorCandy candyObject;
        var candyObjectList = new List<CandyObject>();
        foreach (var xY in GameLogic.Neighbours4)
        {
            candyObject = GetNeighbour(xY.x, xY.y) as ColorCandy;
            if (candyObject != null) {
                List<CandyObject> maxLineCandies = GetMaxLineCandies(candyObject.Color, true);
                if (maxLineCandies.Count >= 2) {
                    candyObjectList = maxLineCandies;
                    candyObjectList.Add(this);
                }
            }
        }
        return candyObjectList;
    }

    public override bool FitColor(ColorKind checkColor) {
        return true;
    }

    /// <summary>
    /// Returns true at the first neighbour color that can burn.
    /// </summary>
    public override bool CanBurn() {
        foreach (var xY in GameLogic.Neighbours4)
        {
            var candyObject = GetNeighbour(xY.x, xY.y) as ColorCandy;
            if (candyObject != null && CanBurnWithColor(candyObject.Color, false)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs the burn check once for each neighbour's color, so several colors can be checked in one
    /// call.
    /// </summary>
    public override void CheckBurnPrivate(bool forced) {
        foreach (var xY in GameLogic.Neighbours4)
        {
            var candyObject = GetNeighbour(xY.x, xY.y) as ColorCandy;
            if (candyObject != null) {
                CheckBurnPrivateWithColor(candyObject.Color, forced);
            }
        }
    }
}
