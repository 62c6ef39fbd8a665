/*
 * Popup that asks the player to invite friends and invites through the payment service. When
 * inviting right away, or when no prefab exists, it skips the popup and invites at once. Its
 * button path invites and then closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InviteFriendsPopup : IngamePopup
{
	public UILabel Header;
	public UILabel Text;
	public InviteButtons inviteButtons;

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(InviteFriendsPopup));
	}

	public static void ShowPopup()
	{
		ShowPopup(null, false);
	}

	public static void ShowPopup(Action onClose, bool inviteNow)
	{
		// In the direct path, onClose runs at once, since no popup will close later.
		if (inviteNow || !PopupExists())
		{
			Invite();
			if (onClose != null)
			{
				onClose();
			}
			return;
		}
		InviteFriendsPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(InviteFriendsPopup)) as InviteFriendsPopup;
		// onClose is set before Init and the animation, so it is in place before the popup can
		// close.
		popup.onClose = onClose;
		popup.Init();
		popup.StartAnimation();
	}

	private void Init()
	{
		if (Header != null)
		{
			Header.text = Localization.Get("InviteFriendsHeader");
		}
		if (Text != null)
		{
			Text.text = Localization.Get("InviteFriendsDescr");
		}
		if (inviteButtons != null)
		{
			// The invite button is wired to invite and then close, so one tap does both.
			inviteButtons.SyncInviteButton(InviteAndClose);
			inviteButtons.SetAutoFocus(this);
		}
	}

	private void InviteAndClose()
	{
		Invite();
		Close();
	}

	private static void Invite()
	{
		if (The.paymentService != null)
		{
			// An empty list is passed, so the payment service chooses whom to invite.
			The.paymentService.InviteFriends(new List<FriendInfo>());
		}
	}
}
