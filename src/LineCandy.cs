/*
 * Striped candy that clears its row or column outward from its cell, one distance step at a time,
 * with a 0.05 s pause after each step that burned something. Swapped with another LineCandy it
 * clears a full cross. Swapped with a FantikCandy it clears a band three rows high, waits 0.5 s,
 * then clears a band three columns wide. Each sweep locks while running and unlocks at its end.
 * Every cell goes through BurnCandyOnLine, and CreateEffect spawns the wave sprites for each
 * sweep.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LineCandy : ColorCandy {
    internal LineCandyOrientation orientation;
    public float speedVertical = 8f;
    public float speedHorizontal = 8f;

    /// <summary>
    /// Orientation is set before ManualStart so it is already in place during setup; silent
    /// suppresses the transform sound.
    /// </summary>
    public void ManualStart(Cell cell, ColorKind color, LineCandyOrientation orientation, bool silent) {
        this.orientation = orientation;
        ManualStart(cell, color);
        if (!silent) {
            SoundUtils.PlaySound(SoundFxManager.instance.TransformToLine, 1f);
        }
    }

    /// <summary>
    /// Swaps with any LineCandy or FantikCandy, plus whatever the color base allows.
    /// </summary>
    public override bool CanSwap(CandyObject b, bool checkReady) {
        return b is LineCandy || b is FantikCandy || base.CanSwap(b, checkReady);
    }

    /// <summary>
    /// One combo id is drawn up front and shared by every burn in the combo.
    /// </summary>
    protected override bool ActivateOnSwapPrivate(CandyObject b) {
        var comboId = The.gameLogic.GenerateComboId();
        if (b is LineCandy) {
            StartCoroutine(BurnCross(b, comboId));
            return true;
        }
        if (b is FantikCandy) {
            StartBurnFantik(b, Cell, comboId);
            return true;
        }
        return base.ActivateOnSwapPrivate(b);
    }

    /// <summary>
    /// Kills the partner and burns itself, then steps i from 1 to MaxSize - 1 and hits the four
    /// cells at distance i to the left, right, below and above; BurnCandyOnLine skips null cells.
    /// </summary>
    private IEnumerator BurnCross(CandyObject b, int comboId) {
        BringToFrontRenderer();
        CreateEffect(Cell, LineCandyOrientation.Vertical, false);
        CreateEffect(Cell, LineCandyOrientation.Horizontal, false);
        var centerCell = Cell;
        Lock();
        b.Kill(true);
        CandyKill(true, false, true, comboId);
        for (int i = 1; i < The.level.MaxSize; i++) {
            int burned = 0;
            burned = BurnCandyOnLine(burned, The.gameLogic.GetCell(centerCell.column - i, centerCell.row), comboId);
            burned = BurnCandyOnLine(burned, The.gameLogic.GetCell(centerCell.column + i, centerCell.row), comboId);
            burned = BurnCandyOnLine(burned, The.gameLogic.GetCell(centerCell.column, centerCell.row - i), comboId);
            burned = BurnCandyOnLine(burned, The.gameLogic.GetCell(centerCell.column, centerCell.row + i), comboId);
            if (burned > 0) {
                yield return new WaitForSeconds(0.05f);
            }
        }
        Unlock();
    }

    public void StartBurnFantik(CandyObject b, Cell origin, int comboId) {
        StartCoroutine(BurnFantik(b, origin, comboId));
    }

    /// <summary>
    /// Uses BlockInput and LockThis rather than Lock, so input stays blocked for the whole
    /// two-phase sweep.
    /// </summary>
    private IEnumerator BurnFantik(CandyObject b, Cell cell, int comboId) {
        BringToFrontRenderer();
        BlockInput();
        LockThis();
        b.CandyKill(true, true, true, comboId);
        CandyKill(true, false, true, comboId);
        CreateEffect(cell, LineCandyOrientation.Horizontal, true);
        // Burns only the cells just above and below the origin (i = -1 and 1), because the
        // origin's own candy was killed just before.
        for (int i = -1; i <= 1; i++) {
            int burned = 0;
            if (i != 0) {
                burned = BurnCandyOnLine(burned, The.gameLogic.GetCell(cell.column, cell.row + i), comboId);
            }
        }
        // Step j burns rows row - 1 to row + 1 at columns column - j and column + j; with MaxSize
        // 9 that is j from 1 to 8.
        for (int j = 1; j < The.level.MaxSize; j++) {
            int burned = 0;
            for (int i = -1; i <= 1; i++) {
                burned = BurnCandyOnLine(burned, The.gameLogic.GetCell(cell.column - j, cell.row + i), comboId);
                burned = BurnCandyOnLine(burned, The.gameLogic.GetCell(cell.column + j, cell.row + i), comboId);
            }
            if (burned > 0) {
                yield return new WaitForSeconds(0.05f);
            }
        }
        // Pause between the horizontal phase and the vertical phase.
        yield return new WaitForSeconds(0.5f);
        CreateEffect(cell, LineCandyOrientation.Vertical, true);
        // Mirror of the first phase: the cells left and right of the origin, then a band three
        // columns wide moving down and up.
        for (int i = -1; i <= 1; i++) {
            int burned = 0;
            if (i != 0) {
                burned = BurnCandyOnLine(burned, The.gameLogic.GetCell(cell.column + i, cell.row), comboId);
            }
        }
        for (int k = 1; k < The.level.MaxSize; k++) {
            int burned = 0;
            for (int i = -1; i <= 1; i++) {
                burned = BurnCandyOnLine(burned, The.gameLogic.GetCell(cell.column + i, cell.row - k), comboId);
                burned = BurnCandyOnLine(burned, The.gameLogic.GetCell(cell.column + i, cell.row + k), comboId);
            }
            if (burned > 0) {
                yield return new WaitForSeconds(0.05f);
            }
        }
        UnlockThis();
        UnblockInput();
    }

    /// <summary>
    /// Single sweep along the orientation, with the same stepping and pause as BurnCross but two
    /// cells per step.
    /// </summary>
    protected override IEnumerator BurnPrivate(bool scores, bool lineBurn, int comboId) {
        BringToFrontRenderer();
        Cell centerCell = Cell;
        Lock();
        CreateEffect(Cell, orientation, false);
        CandyKill(true, false, true, comboId);
        for (int i = 1; i < The.level.MaxSize; i++) {
            int burned = 0;
            if (orientation == LineCandyOrientation.Horizontal) {
                burned = BurnCandyOnLine(burned, The.gameLogic.GetCell(centerCell.column - i, centerCell.row), comboId);
                burned = BurnCandyOnLine(burned, The.gameLogic.GetCell(centerCell.column + i, centerCell.row), comboId);
            } else {
                burned = BurnCandyOnLine(burned, The.gameLogic.GetCell(centerCell.column, centerCell.row - i), comboId);
                burned = BurnCandyOnLine(burned, The.gameLogic.GetCell(centerCell.column, centerCell.row + i), comboId);
            }
            if (burned > 0) {
                yield return new WaitForSeconds(0.05f);
            }
        }
        Unlock();
    }

    /// <summary>
    /// Adds one to burned when the cell's candy is burned or the cell's content is cleared, and
    /// returns the new total. A candy that is present but cannot be burned falls through to
    /// ClearContent. This candy itself is never burned again and is not counted.
    /// </summary>
    private int BurnCandyOnLine(int burned, Cell c, int comboId) {
        if (c != null) {
            if (c.candy != null && c.CanBurnCandy()) {
                if (c.candy != this) {
                    c.candy.BurnCoroutine(true, true, comboId);
                    burned++;
                }
            } else if (c.ClearContent(comboId)) {
                burned++;
            }
        }
        return burned;
    }

    public override ItemKind GetKind() {
        return ItemKind.LineCandy;
    }

    protected override bool CanExplodeInternal() {
        return true;
    }

    /// <summary>
    /// Does nothing when game logic disallows the effect at this cell. Otherwise it spawns two
    /// waves of the chosen prefab at the cell's global position. The second wave is turned 180°
    /// about z, so the same MoveBy offset of 18 units sends it the other way.
    /// </summary>
    internal void CreateEffect(Cell cell, LineCandyOrientation orientation, bool wide) {
        if (!The.gameLogic.IsLineEffectAllowed(cell.column, cell.row, orientation)) {
            return;
        }
        Vector3 position = The.gameLogic.GetGlobalPositionFromLocal(cell.localPosition);
        SoundUtils.PlaySound(SoundFxManager.instance.whopSound, 1f);
        if (orientation == LineCandyOrientation.Horizontal) {
            var go = (GameObject) Instantiate(wide ? GamePrefabs.instance.horWideWavePrefab : GamePrefabs.instance.horWavePrefab, position, Quaternion.identity);
            // The first horizontal wave lives 4 s; the other three waves live 1 s.
            Destroy(go, 4f);
            iTween.MoveBy(go, new Vector3(18f, 0f, 0f), speedHorizontal);
            var go2 = (GameObject) Instantiate(wide ? GamePrefabs.instance.horWideWavePrefab : GamePrefabs.instance.horWavePrefab, position, Quaternion.identity);
            go2.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
            Destroy(go2, 1f);
            iTween.MoveBy(go2, new Vector3(18f, 0f, 0f), speedHorizontal);
            return;
        }
        var go3 = (GameObject) Instantiate(wide ? GamePrefabs.instance.verWideWavePrefab : GamePrefabs.instance.verWavePrefab, position, Quaternion.identity);
        Destroy(go3, 1f);
        iTween.MoveBy(go3, new Vector3(0f, 18f, 0f), speedVertical);
        var go4 = (GameObject) Instantiate(wide ? GamePrefabs.instance.verWideWavePrefab : GamePrefabs.instance.verWavePrefab, position, Quaternion.identity);
        go4.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
        Destroy(go4, 1f);
        iTween.MoveBy(go4, new Vector3(0f, 18f, 0f), speedVertical);
    }

    /// <summary>
    /// Worth normalCandyKill per cell of the cleared line: a vertical candy on a 9-row board scores
    /// 9 × normalCandyKill.
    /// </summary>
    public override int GetScore() {
        int size = orientation == LineCandyOrientation.Vertical ? The.level.numberOfRows : The.level.numberOfColumns;
        return ScoresSetup.normalCandyKill*size;
    }

    public override int GetEstimatedScore() {
        return 100;
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so besides the base match each orientation matches only
    /// its own line kind.
    /// </summary>
    public override bool Fit(ItemCount target) {
        return base.Fit(target) || orientation == LineCandyOrientation.Horizontal && FitAs(ItemKind.LineHorizontal, target) || orientation == LineCandyOrientation.Vertical && FitAs(ItemKind.LineVertical, target);
    }
}
