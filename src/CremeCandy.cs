/*
 * On kill, scores jellyKill and then kills itself under the same combo id.
 */
using UnityEngine;

class CremeCandy : AbstractCremeCandy {
    protected override void OnKill(int? comboId = null) {
        base.OnKill(comboId);
        The.gameLogic.AddScoreNoMult(ScoresSetup.jellyKill, gameObject, GetColor(), true);
        Kill(false, comboId);
    }
}
