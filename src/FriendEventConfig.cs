/*
 * One friend-invite reward: reward type, invite threshold, item kinds, hours, and amount (default
 * 1). ConditionCompleted is true once invited friends reach friendCount, and false with a warning
 * when there is no progress.
 */
using UnityEngine;

public class FriendEventConfig {

    public RewardType eventRewardType;

    public int friendCount;

    public ArtifactKind artifactKind;

    public SpellKind spellKind;

    public int hours;

    public int rewardAmount = 1;


    public bool ConditionCompleted() {
        if (The.progress == null) {
            Debug.LogWarning ("Null progress");
            return false;
        }

        if (The.progress.GetInvitedFriendsCount () >= friendCount) {
            return true;
        } else {
            return false;
        }
    }

}
