/*
 * Booster reward entry. It is shown only for BOOSTER configs. It shows the localised spell name,
 * the amount with a plus sign, and a sprite named "Booster" followed by the spell kind.
 */
using UnityEngine;

public class EventSpellObject : EventObject
{

    public UILabel spellName;
    public UILabel spellAmount;
    public UISprite spellIcon;

    protected override RewardType EventRewardType { get { return RewardType.BOOSTER; } }

    protected override void SyncDetails(FriendEventConfig friendEventConfig) {
        spellName.text = Localization.Get (friendEventConfig.spellKind.ToString());

        spellAmount.text = "+" + friendEventConfig.rewardAmount;

        spellIcon.spriteName = "Booster" + friendEventConfig.spellKind.ToString ();

    }

}
