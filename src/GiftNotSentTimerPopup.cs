/*
 * Gift-not-sent popup that stays open until its GiftTimer finishes, then closes itself; it can
 * also offer invite buttons. ShowPopup stores onClose, runs Init to wire the invite buttons, then
 * animates. Without the prefab, it shows a confirm message instead.
 */
using System;

public class GiftNotSentTimerPopup : IngamePopup {
	public GiftTimer timer;
	public InviteButtons inviteButtons;

	protected override void AfterStartAnimation() {
		if (timer != null) {
			// The timer is hooked up only after the start animation, and its finish closes the
			// popup.
			timer.onTimerFinish = Close;
		}
	}

	public static bool PopupExists() {
		return PrefabLibrary.PopupExists(typeof (GiftNotSentTimerPopup));
	}

	void Invite() {
		Close();
		InviteFriendsPopup.ShowPopup(null, false);
	}

	public static void ShowPopup(System.Action onClose = null) {
		if (PopupExists()) {
			GiftNotSentTimerPopup popup =
				PrefabLibrary.GetPreloadedPopup(typeof (GiftNotSentTimerPopup)) as GiftNotSentTimerPopup;

			popup.onClose = onClose;
			popup.Init();
			popup.StartAnimation();
		} else {
			ConfirmPopup.ShowPopup(Localization.Get("NoFriendsForGift"), null);
		}
	}

	void Init() {
		if (inviteButtons != null) {
			inviteButtons.SyncInviteButton(Invite);
			inviteButtons.SetAutoFocus(this);
		}
	}

	protected internal override bool AutofocusSetFromCode() {
		return true;
	}

	protected internal override int GetMinVersion() {
		return 2;
	}

	/// <summary>
	/// Only prefabs with inviteButtons reach version 2. A timer-only prefab reports 1.
	/// </summary>
	protected internal override int GetVersion() {
		if (inviteButtons != null) {
			return 2;
		}
		if (timer != null) {
			return 1;
		}
		return 0;
	}
}
