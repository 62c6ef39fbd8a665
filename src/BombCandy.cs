/*
 * A countdown bomb whose lives come from the cell config or the level default. Lives drop by one
 * after each move, and at zero the bomb burns all eight neighbours under one combo ID, removes
 * itself and adds score. Being burned before then marks it defused, which changes the kind it
 * reports for goal matching.
 */
using System.Collections;

public class BombCandy : BombAbstractCandy {
    public TextLabel text;

    int leftLives;
    bool defused;

    public void ManualStart(Cell cell, ColorKind color) {
        base.ManualStart(cell, color);

        leftLives = cell.cellConfig.lives;
        // A configured lives value of 0 means none was set, so the level's default applies.
        if (leftLives == 0) {
            leftLives = The.level.defaultBombLife;
        }
        UpdateLivesText();
    }

    void UpdateLivesText() {
        if (text != null) {
            // The counter is hidden once lives reach zero rather than showing 0 or a negative
            // value.
            if (leftLives > 0) {
                text.SetText(leftLives);
            } else {
                text.Disable();
            }
        }

    }

    public override ItemKind GetKind() {
        return defused ? ItemKind.BombDefused : ItemKind.Bomb;
    }

    public override bool CanFit(ItemCount target) {
        ColorKind myColor = GetColor();
        // Either bomb kind counts, and a Random target colour acts as a wildcard.
        return (target.ItemKind == ItemKind.Bomb || target.ItemKind == ItemKind.BombDefused) && (target.Color == myColor || target.Color == ColorKind.Random);
    }

    protected override bool CanExplodeInternal() {
        return true;
    }

    public override void AfterMove() {
        // With 3 lives, moves show 2 and then 1, and the third move hides the label and explodes.
        leftLives--;
        UpdateLivesText();
        if (leftLives <= 0) {
            Explode();
        }
    }

    protected virtual void Explode() {
        // The neighbour burns and the bomb's own kill share one combo ID.
        int comboID = The.gameLogic.GenerateComboId();
        foreach (GameLogic.XY offset in GameLogic.Neighbours8) {
            Cell nCell = The.gameLogic.GetCell(Cell.column + offset.x, Cell.row + offset.y);
            if (nCell != null && nCell.candy != null) {
                nCell.candy.BurnCoroutine(true, false, comboID);
            }
        }
        CandyKill(false, true, true, comboID, true, true);

        The.gameLogic.AddScoreNoMult(ScoresSetup.bombStateDefused,  gameObject, GetColor(), true);
    }

    protected override IEnumerator BurnPrivate(bool scores, bool lineBurn, int comboId) {
        defused = true;
        return base.BurnPrivate(scores, lineBurn, comboId);
    }

    public override bool FitOnStart(ItemCount target) {
        ColorKind myColor = GetColor();
        ItemKind myKind = GetKind();
        return (target.ItemKind == myKind || target.ItemKind == ItemKind.BombDefused) && (target.Color == myColor || target.Color == ColorKind.Random);
    }
}
