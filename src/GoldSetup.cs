/*
 * Holds two public static ruby reward tables keyed by campaign, one for a one-time mission reward
 * and one for every win. The static constructor fills both before either field is first read, and
 * both stay plain mutable dictionaries that any caller can change.
 */
using System.Collections.Generic;
using GameLogicBase;

public static class GoldSetup
{
    static GoldSetup()
    {
        // Each value is built as a qfloat and stored in an lfloat-typed dictionary, which relies
        // on a conversion between the two; all five campaigns get the same value.
        RubyRewardForMissionOnce = new Dictionary<Campaign, lfloat>()
        {
            {Campaign.FirstCampaign, new qfloat(1, 2, 0)},
            {Campaign.SecondCampaign, new qfloat(1, 2, 0)},
            {Campaign.ThirdCampaign, new qfloat(1, 2, 0)},
            {Campaign.FourthCampaign, new qfloat(1, 2, 0)},
            {Campaign.Update, new qfloat(1, 2, 0)}
        };

        // Same five campaigns as above; the values differ from the one-time table only in the
        // second qfloat argument.
        RubyRewardForMissionEveryWin = new Dictionary<Campaign, lfloat>()
        {
            {Campaign.FirstCampaign, new qfloat(1, 1, 0)},
            {Campaign.SecondCampaign, new qfloat(1, 1, 0)},
            {Campaign.ThirdCampaign, new qfloat(1, 1, 0)},
            {Campaign.FourthCampaign, new qfloat(1, 1, 0)},
            {Campaign.Update, new qfloat(1, 1, 0)}
        };
    }

    public static Dictionary<Campaign, lfloat> RubyRewardForMissionOnce;
    public static Dictionary<Campaign, lfloat> RubyRewardForMissionEveryWin;
}
