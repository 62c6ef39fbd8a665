/*
 * Tells the player a gift could not be sent and offers to invite friends. Choosing invite closes
 * this popup and opens InviteFriendsPopup. When the prefab is missing, ShowPopup shows a plain
 * confirm message instead.
 */
using System;

public class GiftNotSentInvitePopup : IngamePopup {
	[Outdated("Use inviteButtons")]
	public UIButton inviteButton;
	public InviteButtons inviteButtons;

	protected override void ManualStart() {
		// A prefab with only the legacy inviteButton gets an InviteButtons generated around that
		// button, so both layouts end up calling Invite.
		if (inviteButtons == null) {
			inviteButtons = InviteButtons.Generate(inviteButton.gameObject, inviteButton, Invite);
		}
		inviteButtons.SyncInviteButton(Invite);
		inviteButtons.SetAutoFocus(this);
	}

	void Invite() {
		Close();
		InviteFriendsPopup.ShowPopup(null, false);
	}

	public static bool PopupExists() {
		return PrefabLibrary.PopupExists(typeof (GiftNotSentInvitePopup));
	}

	public static void ShowPopup(System.Action onClose = null) {
		if (PopupExists()) {
			GiftNotSentInvitePopup popup =
				PrefabLibrary.GetPreloadedPopup(typeof (GiftNotSentInvitePopup)) as GiftNotSentInvitePopup;

			popup.onClose = onClose;

			popup.StartAnimation();
		} else {
			ConfirmPopup.ShowPopup(Localization.Get("NoFriendsForGift"), null);
		}
	}

	protected internal override bool AutofocusSetFromCode() {
		return true;
	}

	protected internal override int GetMinVersion() {
		return 2;
	}

	/// <summary>
	/// Returns 2 when inviteButtons is set, 1 when only the legacy button is set, and 0 otherwise.
	/// Since GetMinVersion returns 2, a legacy-only prefab reports a version below that minimum.
	/// </summary>
	protected internal override int GetVersion() {
		if (inviteButtons != null) {
			return 2;
		}
		if (inviteButton != null) {
			return 1;
		}
		return 0;
	}
}
