/*
 * Orders campaigns in the sequence System.Enum.GetValues gives, skipping any with no levels in
 * The.campaigns. From that order it derives each campaign's neighbours, its single unlock
 * requirement and whether it starts unlocked. Level requirements and race are fixed defaults.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampaignSetupAbstract {
    #region CAMPAIGN NAVIGATION
    /// <summary>
    /// Remembers the last campaign with levels seen so far and returns it once campaign is reached,
    /// so the first campaign with levels gets Campaign.None.
    /// </summary>
    public Campaign GetPrevCampaign(Campaign campaign) {
        Campaign prev = Campaign.None;
        foreach(Campaign item in System.Enum.GetValues(typeof(Campaign))) {
            if(campaign == item) {
                return prev;
            }

            if (The.campaigns.GetLevelCount(item) > 0) 
            {
                prev = item;
            }
        }
        return prev;
    }

    public Campaign GetNextCampaign(Campaign campaign) {
        foreach(Campaign item in System.Enum.GetValues(typeof(Campaign))) {
            // Compares underlying enum values, so this finds the lowest-valued campaign with
            // levels above the argument.
            if(campaign < item && The.campaigns.GetLevelCount(item) > 0) {
                return item;
            }
        }
        return Campaign.None;
    }

    public bool IsUnlockedByDefault(Campaign campaign) {
        // True only for the first campaign with levels whose value is above Campaign.None.
        return GetNextCampaign(Campaign.None) == campaign;
    }

    /// <summary>
    /// Only the immediate predecessor is required; a campaign with none gets an empty list.
    /// </summary>
    public List<Campaign> GetCampaignRequirements(Campaign campaign) {
        var prev = GetPrevCampaign(campaign);
        if (prev == Campaign.None)
            return new List<Campaign> { };
        return new List<Campaign> { prev };
    }
    #endregion

    #region LEVEL REQUIREMENTS
    public LevelRequirements GetRequirements(Campaign currentCampaign) {
        return new LevelRequirements();
    }
    #endregion

    public Race GetRace(Campaign campaign) {
        return Race.None;
    }
}
