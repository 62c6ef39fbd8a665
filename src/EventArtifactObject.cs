/*
 * Artifact reward entry. The EventObject base shows it only for ITEM configs. It then shows the
 * localised artifact name, the amount with a plus sign (3 gives "+3") and a sprite named after the
 * artifact kind.
 */
using UnityEngine;

public class EventArtifactObject : EventObject
{

    public UILabel artifactName;
    public UILabel artifactAmount;
    public UISprite artifactIcon;

    protected override RewardType EventRewardType { get { return RewardType.ITEM; } }


    protected override void SyncDetails(FriendEventConfig friendEventConfig) {
        artifactName.text = Localization.Get (friendEventConfig.artifactKind.ToString());

        artifactAmount.text = "+" + friendEventConfig.rewardAmount;

        artifactIcon.spriteName = friendEventConfig.artifactKind.ToString ();
    }

}
