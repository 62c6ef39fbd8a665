/*
 * Shows a friend's profile with actions for sending or requesting gifts, messaging and asking for
 * a level unlock. ShowPopup prefers FriendProfilePopupNew whenever its prefab exists, and uses
 * this popup only as a fallback. SetFriendInfo starts the photo load and sets the name. It then
 * fills the stats text right away and again when the friend's additional data arrives.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;


public class FriendProfilePopup : IngamePopup {
	public UISprite Loading;
	public UITexture PhotoTexture;
	public UILabel FriendNameLabel;
	public UILabel StatsLabel;
	public UIButton SendGiftButton;
	public UIButton RequestGiftButton;
	public UIButton MessageButton;
	public UIButton UnlockButton;
	public UIButton DuelButton;

	private FriendInfo friendInfo;

	public static void ShowPopup(FriendInfo friendInfo, System.Action onClose = null) {
		if (PrefabLibrary.PopupExists(typeof (FriendProfilePopupNew))) {
			FriendProfilePopupNew.ShowPopup(friendInfo, onClose);
		} else {
			Debug.LogWarning("Old friend info profile popup :(");
			if (!PrefabLibrary.PopupExists(typeof (FriendProfilePopup))) {
				Debug.LogWarning("Popup not found: FriendProfilePopup");
				return;
			}

			FriendProfilePopup popup =
				PrefabLibrary.GetPreloadedPopup(typeof (FriendProfilePopup)) as FriendProfilePopup;

			popup.SetFriendInfo(friendInfo);
			popup.onClose = onClose;

			popup.StartAnimation();
		}
	}

	/// <summary>
	/// Empty override, so this popup does no start-up work of its own; all content comes from
	/// SetFriendInfo.
	/// </summary>
	protected override void ManualStart() {
	}

	public void SendGift() {
		SendGiftPopup.ShowPopup(friendInfo, null);
	}

	public void RequestGift() {
		// The request targets a one-element list, and Close is handed over as its completion
		// callback.
		Friends.RequestGifts(new List<FriendInfo> {friendInfo}, GiftType.GIFT, Close);
	}

	public void Message() {
		GuiBase.MessagePopup(friendInfo);
	}

	public void Duel() {
		// Only shows a fixed message; no duel is started.
		ConfirmPopup.ShowPopup("Duels disabled", null);
	}

	public void UnlockLevel() {
		Friends.RequestGifts(new List<FriendInfo> {friendInfo}, GiftType.UNLOCK, Close);
	}

	public void SetFriendInfo(FriendInfo newFriendInfo) {
		friendInfo = newFriendInfo;
		if (friendInfo != null) {
			friendInfo.GetPhoto(Loading.gameObject, PhotoTexture.gameObject);
			FriendNameLabel.text = friendInfo.GetFullName();
			// Filling the text synchronously keeps the label populated while GetAdditionalData is
			// still pending.
			SetText(null, newFriendInfo);
			friendInfo.GetAdditionalData(SetText);
		} else {
			Debug.LogError("Friend info = null");
		}
	}

	/// <summary>
	/// The text is built from the friendInfo field, so the same name and last-name lines are
	/// written whether this runs directly or from GetAdditionalData.
	/// </summary>
	void SetText(FriendInfoResponse response, FriendInfo thisFriendInfo) {
		StringBuilder sb = new StringBuilder(256);
		Utils.AppendLine(sb, friendInfo.GetName());
		Utils.AppendLine(sb, friendInfo.GetLastName());
		StatsLabel.text = sb.ToString();
	}
}
