/*
 * A 2x2 obstacle anchored at its cell and also registered in the cell one column right, the cell
 * in the next row, and the diagonal cell, so hits on any of the four reach the same object. It
 * cannot move, swap, shuffle or burn normally. Each burn or neighbour kill with a new combo ID
 * removes one of eight lives and advances its child sprites one stage. At zero lives it clears the
 * three extra cells, kills itself and scores, while a global cake counter rises on start and falls
 * on silent kill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class CakeCandy : CandyObject {

    private const int MaxLives = 8;

    /// <summary>
    /// Combo IDs that have already hurt the cake, so a combo touching several of its cells costs
    /// only one life.
    /// </summary>
    private List<int> combos = new List<int>();

    public bool animated;

    private int lives;

    public void ManualStart(Cell cell) {
        base.ManualStart(cell);
        SetSecondaryCells(this);
        // Without animation, only the first child's renderer is shown as the starting stage.
        if (!animated) {
            foreach (Transform t in transform) {
                t.gameObject.GetComponent<Renderer>().enabled = false;
            }
            transform.GetChild(0).gameObject.GetComponent<Renderer>().enabled = true;
        }
        lives = MaxLives;

        The.gameLogic.TotalNoOfCakes++;
    }

    void SetSecondaryCells(CandyObject candy) {
        // Requires all three cells to exist. Passing null later frees them on death.
        The.gameLogic.GetCell(Cell.column + 1, Cell.row).candy = candy;
        The.gameLogic.GetCell(Cell.column + 1, Cell.row + 1).candy = candy;
        The.gameLogic.GetCell(Cell.column, Cell.row + 1).candy = candy;
    }


    protected override bool ActivateOnSwapPrivate(CandyObject b) {
        return false;
    }

    public override bool SuitableForMovingJelly() {
        return false;
    }

    public override bool CanSwap(CandyObject b, bool checkReady) {
        return false;
    }

    protected override IEnumerator BurnPrivate(bool scores, bool lineBurn, int comboId) {
        // A burn counts as one hit rather than destroying the cake.
        OnNeighbourKilled(comboId);
        activatedThis = false;
        yield break;
    }

    public override bool CanBurn() {
        return false;
    }

    public override void OnNeighbourKilled(int comboId) {
        if (combos.Contains(comboId)) {
            return;
        }
        combos.Add(comboId);
        
        lives--;
        if (lives > 0) {
            if (animated) {
                // The child index tracks damage: going from 8 to 7 lives hides child 0 and shows
                // child 1.
                transform.GetChild(MaxLives - lives - 1).gameObject.SetActive(false);
                transform.GetChild(MaxLives - lives).gameObject.SetActive(true);
            } else {
                transform.GetChild(MaxLives - lives - 1).gameObject.GetComponent<Renderer>().enabled = false;
                transform.GetChild(MaxLives - lives).gameObject.GetComponent<Renderer>().enabled = true;
            }
            The.gameLogic.AddScoreNoMult(ScoresSetup.cakeCandyHurt, gameObject, GetColor(), true);
        } else {
            SetSecondaryCells(null);
            CandyKill(true, false, true, comboId, true, true);

            The.gameLogic.AddScoreNoMult(ScoresSetup.cakeCandyKill, gameObject, GetColor(), true);
        }
    }

    public override void CheckBurnPrivate(bool forced) {
        
    }

    public override ItemKind GetKind() {
        return ItemKind.Cake;
    }

    public override ColorKind GetColor() {
        return ColorKind.Random;
    }

    public override bool CanShuffle() {
        return false;
    }

    public override bool CanMoveInternal() {
        return false;
    }

    public override int GetEstimatedScore() {
        return 1000;
    }

    public override int GetScore() {
        // At 8 lives, for example, this is 8 hurt scores plus the kill score.
        return ScoresSetup.cakeCandyHurt * lives + ScoresSetup.cakeCandyKill;
    }

    public override void KillSilent(bool stopCoroutines, bool effect) {
        The.gameLogic.TotalNoOfCakes--;
        base.KillSilent(stopCoroutines, effect);
    }

    protected override void KillEffect() {
        StopAnimating();
        if (killEffectPlayed) return;
        killEffectPlayed = true;

        var animator = GetComponent<Animator>();
        if (animator) {
        animator.SetTrigger("Destroy");
        }
        else {
        iTween.ScaleTo(gameObject, Vector3.zero, 2f);
        }
        // The renderer removal waits 2 seconds, the same length as the scale tween.
        Invoke("RemoveSpriteRenderer", 2f);
        if (GamePrefabs.instance.cakeParticles != null) {
            Instantiate(GamePrefabs.instance.cakeParticles, transform.position, Quaternion.identity);
        }
    }
    
}
