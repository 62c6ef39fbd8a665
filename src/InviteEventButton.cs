/*
 * One claimable invite-reward row. It runs in edit mode, so Awake's Sync also previews the reward
 * entries and the friend count in the editor. Only in play mode does it wire the click to Claim
 * and subscribe Sync to the static onChangeState, so SyncAll refreshes every live row. Claim
 * stores the reward through Saves.ReceiveReward and then syncs again.
 */
using UnityEngine;

[ExecuteInEditMode]
public class InviteEventButton : MonoBehaviour
{
    public UIButton button;
    public UILabel friendConditionLabel;
    public UILabel claimButtonLabel;
    public EventGoldObject eventGoldObject;
    public EventRubyObject eventRubyObject;
    public EventArtifactObject eventArtifactObject;
    public EventSpellObject eventSpellObject;
    public EventStarObject eventStarObject;
    public EventUnlimitedLivesObject eventUnlimitedLivesObject;
    public GameObject check;

    public BonusKind eventType;

	public delegate void OnChangeState();
    /// <summary>
    /// A static delegate shared by all rows. OnDestroy unsubscribes, so destroyed rows are not
    /// called.
    /// </summary>
    public static OnChangeState onChangeState;

    private void Awake() {
		if (Application.isPlaying) {
			EventDelegate.Set (button.onClick, Claim);
			onChangeState += Sync;
		}
        Sync ();
    }

	private void OnDestroy() {
		// In edit mode Sync was never added, and removing an absent handler does nothing in C#.
		onChangeState -= Sync;
	}

    private void Claim() {
        FriendEventConfig config = FriendEventSetup.GetEventConfig (eventType);
        Saves.ReceiveReward (config, eventType);
        Sync ();
    }

    public static void SyncAll() {
        Debug.Log ("Sync all friends!");
        if (onChangeState != null) {
            onChangeState ();
        }
    }

    void Sync () {

        eventGoldObject.Sync (eventType);
        eventRubyObject.Sync (eventType);
        eventArtifactObject.Sync (eventType);
        eventSpellObject.Sync (eventType);
        eventStarObject.Sync (eventType);
        eventUnlimitedLivesObject.Sync (eventType);

        FriendEventConfig config = FriendEventSetup.GetEventConfig(eventType);
        if (config != null) {
            friendConditionLabel.text = string.Format (Localization.Get("EventFriendCount"), config.friendCount);
        }

        // Saves and progress are read only in play mode, so the editor preview skips the claim
        // state.
        if (Application.isPlaying) {
            RewardsStatus reward = Saves.GetRewardStatus (eventType);
            if (reward.IsReceived ()) {
                claimButtonLabel.text = Localization.Get ("ClaimEventBoussDone");
            } else {
                claimButtonLabel.text = Localization.Get ("ClaimEventBonus");
            }
            // Three states: claimed means check shown and button disabled; condition met means
            // check shown and button enabled; otherwise both are off.
            if (reward.IsReceived ()) {
                UIUtils.SetEnabled (button, false);
                NGUITools.SetActive (check, true);
            } else if (config != null && config.ConditionCompleted ()) {
                NGUITools.SetActive (check, true);
                UIUtils.SetEnabled (button, true);
            } else {
                NGUITools.SetActive (check, false);
                UIUtils.SetEnabled (button, false);
            }
        }


    }

}
