/*
 * Ruby reward entry. It is shown only for RUBIES configs; Event40 shows "+200".
 */
using UnityEngine;

public class EventRubyObject : EventObject
{
    public UILabel rubyAmount;

    protected override RewardType EventRewardType { get { return RewardType.RUBIES; } }

    protected override void SyncDetails(FriendEventConfig friendEventConfig) {
        rubyAmount.text = "+" + friendEventConfig.rewardAmount;
    }

}
