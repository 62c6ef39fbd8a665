/*
 * Looks up a spell's starting level per campaign from a nested table that must be filled before
 * use. The base version grants no initial boosters.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpellSetupAbstract {
    public Dictionary<Campaign, Dictionary<SpellKind, int>> AvailableSpells;

    #region STARTING LEVEL
    public virtual int GetStartLevel(Campaign campaign, SpellKind spell) {
        Dictionary<SpellKind, int> campaignSetup;
        // A campaign or spell missing from AvailableSpells logs an error and yields 0 instead of
        // throwing.
        if(AvailableSpells.TryGetValue(campaign, out campaignSetup)) {
            int startLevel;
            if(campaignSetup.TryGetValue(spell, out startLevel)) {
                return startLevel;
            }
        }

        Debug.LogError("No spell in SpellSetup " + spell + " for campaign " + campaign);
        return 0;
    }

    public virtual Dictionary<SpellKind, int> GetInitialBoosters () {
        return new Dictionary<SpellKind, int>();
    }

    #endregion
}
