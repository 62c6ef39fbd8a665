/*
 * Gold reward entry. It is shown only for GOLD configs, with the amount after a plus sign (50
 * gives "+50").
 */
using UnityEngine;

public class EventGoldObject : EventObject
{
    public UILabel goldAmount;

    protected override RewardType EventRewardType { get { return RewardType.GOLD; } }


    protected override void SyncDetails(FriendEventConfig friendEventConfig) {
        goldAmount.text = "+" + friendEventConfig.rewardAmount;
    }
}
