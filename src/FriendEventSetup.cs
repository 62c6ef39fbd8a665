/*
 * Static table of friend-invite events keyed by BonusKind, built once in the static constructor.
 * Event10 and Event20 give unlimited lives for 3 and 6 hours, and Event40 gives 200 rubies at 40
 * friends. GetEventConfig returns the stored instance itself, so every caller shares and sees the
 * same object.
 */
using System.Collections.Generic;
using UnityEngine;

public static class FriendEventSetup
{
    private static readonly Dictionary<BonusKind, FriendEventConfig> eventConfigs;

    static FriendEventSetup()
    {
        eventConfigs = new Dictionary<BonusKind, FriendEventConfig>();
        eventConfigs.Add(BonusKind.Event10, new FriendEventConfig(){hours = 3, friendCount = 10, eventRewardType = RewardType.UNLIMITED_LIVES});
        eventConfigs.Add(BonusKind.Event20, new FriendEventConfig(){hours = 6, friendCount = 20, eventRewardType = RewardType.UNLIMITED_LIVES});
        eventConfigs.Add(BonusKind.Event40, new FriendEventConfig(){rewardAmount = 200, friendCount = 40, eventRewardType = RewardType.RUBIES});
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, so any change to it affects every later lookup.
    /// </summary>
    public static Dictionary<BonusKind, FriendEventConfig> GetEventConfigs()
    {
        return eventConfigs;
    }

    public static FriendEventConfig GetEventConfig (BonusKind type) {
        if (eventConfigs.ContainsKey(type)) {
            FriendEventConfig config = eventConfigs [type];
            // For the bonus kinds backed by bonusSetup, the current reward type and amount are
            // written into the stored config on each call. The Event kinds keep the values set in
            // the static constructor.
            switch (type) {
            case BonusKind.VipBonusRubies:
                Reward r = The.bonusSetup.GetBonus (BonusKind.VipBonusRubies).GetReward ();
                config.eventRewardType = r.rewardType;
                config.rewardAmount = r.amount;
                break;
            case BonusKind.ChainedBonus:
                Reward cb = The.bonusSetup.GetBonus (BonusKind.ChainedBonus).GetReward (1);
                config.eventRewardType = cb.rewardType;
                config.rewardAmount = cb.amount;
                break;
            case BonusKind.RegistrationBonus:
                Reward rb = The.bonusSetup.GetBonus (BonusKind.RegistrationBonus).GetReward ();
                config.eventRewardType = rb.rewardType;
                config.rewardAmount = rb.amount;
                break;
            case BonusKind.Event10:	
                break;
            case BonusKind.Event20:	
                break;
            case BonusKind.Event40:	
                break;
            
            }
            return config;
        } else {
            // An unknown key logs an error and returns null, and EventObject.Sync treats null by
            // hiding its entry.
            Debug.LogError ("No config found for ID: " + type);
            return null;
        }
    }
}
