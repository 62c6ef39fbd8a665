/*
 * Manages the two visual stages of a bomb candy. Each stage pairs a particle system with a
 * rotation tween, and switching stage turns one pair on and the other off. Initialisation first
 * scales both particle systems to the board's fitting scale, then enters stage one. Subclasses
 * call SetLevel1 or SetLevel2 afterwards to swap the visuals.
 */
using UnityEngine;

public abstract class BombAbstractCandy : ColorCandy {
    public ParticleSystem Level1Particles;
    public TweenRotation Level1TweenRotation;
    public ParticleSystem Level2Particles;
    public TweenRotation Level2TweenRotation;

    /// <summary>
    /// Stage currently shown. It starts at 0, so the first SetLevel1 call is never skipped.
    /// </summary>
    private int currentLevel;

    protected void ManualStart(Cell cell, ColorKind color) {
        base.ManualStart(cell, color);

        SetParticleSize();
        SetLevel1();
    }

    private void SetParticleSize() {
        // Falls back to 1, leaving particle sizes unchanged, when the board or its scaler is
        // unavailable.
        float scale = 1;
        if (Board.Instance != null && Board.Instance.Scaler != null) {
            scale = Board.Instance.Scaler.GetFittingScale();
        } else {
            Debug.LogWarning("Instance of Board or Scaler is null!");
        }

        if (Level1Particles != null) {
            Level1Particles.startSize *= scale;
        }
        if (Level2Particles != null) {
            Level2Particles.startSize *= scale;
        }
    }

    protected void SetLevel1() {
        // A repeated call for the stage already shown does nothing.
        if (currentLevel == 1) {
            return;
        }
        if (Level1Particles != null) {
            Level1Particles.gameObject.SetActive(true);
        }
        if (Level1TweenRotation != null) {
            Level1TweenRotation.enabled = true;
        }

        if (Level2Particles != null) {
            Level2Particles.gameObject.SetActive(false);
        }
        if (Level2TweenRotation != null) {
            Level2TweenRotation.enabled = false;
        }
        currentLevel = 1;
    }

    protected void SetLevel2() {
        if (currentLevel == 2) {
            return;
        }
        if (Level1Particles != null) {
            Level1Particles.gameObject.SetActive(false);
        }
        if (Level1TweenRotation != null) {
            Level1TweenRotation.enabled = false;
        }

        if (Level2Particles != null) {
            Level2Particles.gameObject.SetActive(true);
        }
        if (Level2TweenRotation != null) {
            Level2TweenRotation.enabled = true;
        }
        currentLevel = 2;
    }
}
