/*
 * Friend profile popup that hands all content to one FriendButton. ShowPopup logs and returns if
 * the prefab is missing; otherwise it sets the friend, stores onClose and animates.
 */
using System;
using UnityEngine;

public class FriendProfilePopupNew : IngamePopup {
	public FriendButton friendButton;

	public static void ShowPopup(FriendInfo friendInfo, System.Action onClose = null) {
		if (!PrefabLibrary.PopupExists(typeof (FriendProfilePopupNew))) {
			Debug.LogWarning("Popup not found: FriendProfilePopup");
			return;
		}

		FriendProfilePopupNew popup =
			PrefabLibrary.GetPreloadedPopup(typeof (FriendProfilePopupNew)) as FriendProfilePopupNew;

		popup.SetFriendInfo(friendInfo);
		popup.onClose = onClose;

		popup.StartAnimation();
	}
	public void SetFriendInfo(FriendInfo newFriendInfo) {
		// ManualStart is called explicitly after the new info is set, so the button rebuilds its
		// display for this friend.
		friendButton.SetFriendInfo(newFriendInfo);
		friendButton.ManualStart();
	}
}
