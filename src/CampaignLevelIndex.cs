/*
 * Converts between a level's index inside its campaign and its global number counted across
 * campaigns, and steps to neighbouring levels across campaign boundaries. Campaigns are visited in
 * Campaign enum order, skipping ones The.campaigns lacks, and each contributes its level count.
 * The.campaignSetup supplies the previous and next campaigns when a step crosses a boundary.
 * Instances come from the static factories, and failures yield null or 0.
 */
using System;

public class CampaignLevelIndex
{

    public Campaign campaign;
    public int levelIndex;

    private CampaignLevelIndex(Campaign newcampaign, int newlevelIndex)
    {
        campaign = newcampaign;
        levelIndex = newlevelIndex;
    }

    /// <summary>
    /// Subtracts each campaign's size until one can hold the remainder. With sizes A = 10 and B =
    /// 15, total 12 gives (B, 2) and total 10 gives (A, 10). Total 30 returns null, or (B, 20) when
    /// ingoreLastCampaignSize is set, an index above B's size.
    /// </summary>
    public static CampaignLevelIndex GetCampaignLevelIndex(int totalIndex, bool ingoreLastCampaignSize = false)
    {
        int lastSize = totalIndex;
        int lastOverflow = totalIndex;
        Campaign lastCampaign = Campaign.None;

        Array values = Enum.GetValues(typeof(Campaign));

        foreach (Campaign campaign in values)
        {
            if (The.campaigns.HasCampaign(campaign))
            {
                int campaignSize = The.campaigns.GetLevelCount(campaign);
                if (campaignSize >= lastSize)
                {
                    return new CampaignLevelIndex(campaign, lastSize);
                }

                lastOverflow = lastSize;
                lastCampaign = campaign;

                lastSize -= campaignSize;
            }
            else
            {
                if (The.config.HasFlag(Flag.MapLog))
                {
                    UnityEngine.Debug.LogError("Campaign "+ campaign+ " was not found in array:" + values.Length);
                }
            }
        }

        if (ingoreLastCampaignSize)
        {
            return new CampaignLevelIndex(lastCampaign, lastOverflow);
        }

        return null;
    }

    public static int GetLevelNumber(LevelConfigAbstract levelConfig)
    {
        return GetLevelNumber(levelConfig.Campaign, levelConfig.Index);
    }

    /// <summary>
    /// For valid pairs, this is the inverse of GetCampaignLevelIndex.
    /// </summary>
    public int GetTotalIndex()
    {
        return CampaignLevelIndex.GetLevelNumber(campaign, levelIndex);
    }

    /// <summary>
    /// Sums the sizes of present campaigns whose enum value is below campaign, then adds the index.
    /// With A = 10 and B = 15, (B, 3) gives 13. It logs and returns 0 when the campaign is absent
    /// or, unless ignoreOverload is set, when the index exceeds its size.
    /// </summary>
    public static int GetLevelNumber(Campaign campaign, int indexInCampaign, Boolean ignoreOverload = false)
    {
        if (!The.campaigns.HasCampaign(campaign))
        {
            UnityEngine.Debug.LogError("No such campaign:" + campaign + " with index: " + indexInCampaign);
            return 0;
        }

        int campaignSize = The.campaigns.GetLevelCount(campaign);

        if (!ignoreOverload && indexInCampaign > campaignSize)
        {
            UnityEngine.Debug.LogError("Wrong level index " + indexInCampaign + " for campaign " + campaign + " " + campaignSize);
            return 0;
        }

        int beforeSize = 0;

        Array values = Enum.GetValues(typeof(Campaign));

        foreach (Campaign key in values)
        {
            if (The.campaigns.HasCampaign(key))
            {
                if (key < campaign)
                {
                    beforeSize += The.campaigns.GetLevelCount(key);
                }
                else if (key == campaign || ignoreOverload)
                {

                    return beforeSize + indexInCampaign;
                }
            }
        }

        UnityEngine.Debug.LogError("Failed to fetch campaign " + campaign + " with index: " + indexInCampaign);
        return 0;
    }

    public override string ToString()
    {
        return this.campaign + " - #" + this.levelIndex;
    }


    /// <summary>
    /// For a null level, logs an error and returns null rather than throwing.
    /// </summary>
    public static CampaignLevelIndex ConvertLevelConfig(LevelConfigAbstract level)
    {
        if (level == null)
        {
            UnityEngine.Debug.LogError("Level convertion failed - level is null!");
            return null;
        }
        return new CampaignLevelIndex(level.Campaign, level.Index);
    }

    public static CampaignLevelIndex GetPrevLevelIndex(Campaign newcampaign, int newlevelIndex)
    {

        // Level 1 steps back to the previous campaign's last level, or returns null when there is
        // none. Any other index, 0 included, is just decremented.
        if (newlevelIndex == 1)
        {
            Campaign prevCampaign = The.campaignSetup.GetPrevCampaign(newcampaign);
            if(prevCampaign == Campaign.None)
            {
                return null;
            }

            return new CampaignLevelIndex(prevCampaign, The.campaigns.GetLevelCount(prevCampaign));
        }

        return new CampaignLevelIndex(newcampaign, newlevelIndex - 1);
    }

    public static CampaignLevelIndex GetPrevLevelIndex(LevelConfigAbstract level)
    {
        return GetPrevLevelIndex( level.Campaign, level.Index);
    }


    public static CampaignLevelIndex GetNextLevelConfig(LevelConfigAbstract level)
    {
        return GetNextLevelConfig( level.Campaign, level.Index);
    }

    public static CampaignLevelIndex GetPrevLevelConfig(LevelConfigAbstract level)
    {
        return GetPrevLevelConfig( level.Campaign, level.Index);
    }

    /// <summary>
    /// Normalised by ConstructCorrectLevelIndex, so stepping past a campaign's last level lands on
    /// the next campaign's first level, or null after the final campaign.
    /// </summary>
    public static CampaignLevelIndex GetNextLevelConfig(Campaign campaign, int index)
    {
        return ConstructCorrectLevelIndex(campaign, index + 1);
    }

    public static CampaignLevelIndex GetPrevLevelConfig(Campaign campaign, int index)
    {
        return ConstructCorrectLevelIndex(campaign, index - 1);
    }

    /// <summary>
    /// Index 0 maps to the previous campaign's last level, or null if there is none. An index above
    /// the campaign's size carries forward: with sizes A = 10 and B = 15 and B last, (A, 11)
    /// becomes (B, 1) and (A, 26) becomes null. Indices below 0 are kept as given.
    /// </summary>
    public static CampaignLevelIndex ConstructCorrectLevelIndex(Campaign newcampaign, int newlevelIndex)
    {
        Campaign retCampaign = newcampaign;
        int retLevelIndex = newlevelIndex;

        if (newcampaign == Campaign.None && newlevelIndex == 0)
        {
            return null;
        }

        if (retLevelIndex == 0 && retCampaign > Campaign.None)
        {
            retCampaign = The.campaignSetup.GetPrevCampaign(retCampaign);
            if (retCampaign > Campaign.None)
            {
                retLevelIndex = The.campaigns.GetLevelCount(retCampaign);
            }
            else
            {
                return null;
            }
        }

        while (retLevelIndex > The.campaigns.GetLevelCount(retCampaign))
        {
            retLevelIndex -= The.campaigns.GetLevelCount(retCampaign);
            retCampaign = The.campaignSetup.GetNextCampaign(retCampaign);

            if (retCampaign == Campaign.None)
            {
                return null;
            }
        }

        return new CampaignLevelIndex(retCampaign, retLevelIndex);
    }

    /// <summary>
    /// Same normalisation, but it clamps instead of failing. Running past the last campaign returns
    /// that campaign's final level, so (B, 20) with B last and size 15 becomes (B, 15). Index 0
    /// with no previous campaign does not return null.
    /// </summary>
    public static CampaignLevelIndex ConstructValidLevelIndex(Campaign newcampaign, int newlevelIndex)
    {
        Campaign retCampaign = newcampaign;
        int retLevelIndex = newlevelIndex;

        if (newcampaign == Campaign.None && newlevelIndex == 0)
        {
            return null;
        } 

        if (retLevelIndex == 0 && retCampaign > Campaign.None)
        {
            retCampaign = The.campaignSetup.GetPrevCampaign(retCampaign);
            if (retCampaign > Campaign.None)
            {
                retLevelIndex = The.campaigns.GetLevelCount(retCampaign);
            }
        }

        while (retLevelIndex > The.campaigns.GetLevelCount(retCampaign))
        {
            retLevelIndex -= The.campaigns.GetLevelCount(retCampaign);
            Campaign previousCampaign = retCampaign;
            retCampaign = The.campaignSetup.GetNextCampaign(retCampaign);

            if (retCampaign == Campaign.None)
            {
                return new CampaignLevelIndex(previousCampaign, The.campaigns.GetLevelCount(previousCampaign));
            }
        }

        return new CampaignLevelIndex(retCampaign, retLevelIndex);
    }

}
