/*
 * Unlimited-lives entry. It is shown only for UNLIMITED_LIVES configs and puts the hours into the
 * localised text; Event10 passes 3 and Event20 passes 6.
 */
using System;
using UnityEngine;

public class EventUnlimitedLivesObject : EventObject
{
    public UILabel textLabel;

    protected override RewardType EventRewardType { get { return RewardType.UNLIMITED_LIVES; } }

    protected override void SyncDetails(FriendEventConfig friendEventConfig) {
        textLabel.text = String.Format(Localization.Get ("EventUnlimitedLivesText"), friendEventConfig.hours);
    }
}
