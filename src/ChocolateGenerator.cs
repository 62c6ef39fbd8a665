/*
 * Spreads like Chocolate, but its Kill, kill effect and kill score do nothing.
 */
using UnityEngine;

public class ChocolateGenerator : Chocolate {
    public override void Kill(bool killNeighbours, int? comboId = null, bool killJelly = true) {
    }

    protected override void KillEffect() {
    }

    protected override void AddScores() {
    }
}
