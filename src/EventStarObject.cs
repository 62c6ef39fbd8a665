/*
 * Star reward entry. It is shown only for STARS configs, with the amount after a plus sign (5
 * gives "+5").
 */
using UnityEngine;

public class EventStarObject : EventObject
{
    public UILabel starAmount;

    protected override RewardType EventRewardType { get { return RewardType.STARS; } }

    protected override void SyncDetails(FriendEventConfig friendEventConfig) {
        starAmount.text = "+" + friendEventConfig.rewardAmount;
    }

}
