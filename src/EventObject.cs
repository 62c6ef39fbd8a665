/*
 * Base for the reward entries inside an invite row. Sync looks up the config for the bonus kind
 * and hides the entry when the config is missing. Otherwise it shows the entry and calls
 * SyncDetails only when the config's reward type equals this subclass's EventRewardType.
 * InviteEventButton syncs one entry of each kind, so only matching entries stay visible.
 */
using UnityEngine;

public class EventObject : MonoBehaviour
{
    protected virtual RewardType EventRewardType { get { return RewardType.RUBIES; } }

    public void Sync(BonusKind eventType) {
        FriendEventConfig eventConfig = FriendEventSetup.GetEventConfig(eventType);
        if (eventConfig == null) {
            Debug.LogWarning ("No event config for:" + eventType);
            Disable ();
            return;
        }
        if (eventConfig.eventRewardType == EventRewardType) {
            Enable ();
            SyncDetails (eventConfig);
        } else {
            Disable ();
        }
    }

    /// <summary>
    /// Subclasses override this to fill their labels. The base only logs.
    /// </summary>
    virtual protected void SyncDetails(FriendEventConfig friendEventConfig) {
        Debug.Log ("Sync details virtual!");
    }

    protected void Enable() {
        NGUITools.SetActive (gameObject, true);
    }

    protected void Disable() {
        NGUITools.SetActive (gameObject, false);
    }

}
