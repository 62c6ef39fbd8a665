/*
 * Displays one friend in a list, with an optional checkbox and send button. ManualStart must run
 * to hook up the checkbox and button events. Send disables the button, then either sends a life
 * gift or requests the button's gift type, and afterwards passes this button to the after-send
 * action. Checkbox changes are reported to a callback with the friend and the new state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendButton : MonoBehaviour
{
	public UILabel nameLabel;
	public UITexture photo;
	public UISprite loading;
	public UIToggle checkbox;
	public UIButton sendButton;

	public FriendInfo friendInfo;
	public GiftType GiftType;
	public int slotNumber;

	private Action<FriendInfo, bool> checkboxCallback;
	private Action<FriendButton> afterSendAction;

	public void SetFriendInfo(FriendInfo newFriendInfo)
	{
		friendInfo = newFriendInfo;
		Sync();
	}

	/// <summary>
	/// Applies the photo size before setting the friend.
	/// </summary>
	public void SetFriendInfo(FriendInfo newFriendInfo, MonsterKind monsterKind, int photoWidth, int photoHeight)
	{
		if (photo != null)
		{
			photo.width = photoWidth;
			photo.height = photoHeight;
		}
		SetFriendInfo(newFriendInfo);
	}

	public void ManualStart()
	{
		if (checkbox != null)
		{
			EventDelegate.Set(checkbox.onChange, OnCheckboxChange);
		}
		if (sendButton != null)
		{
			EventDelegate.Set(sendButton.onClick, Send);
		}
		Sync();
	}

	private void Sync()
	{
		if (friendInfo == null)
		{
			return;
		}
		if (nameLabel != null)
		{
			nameLabel.text = friendInfo.GetFullName();
		}
		if (photo != null && loading != null)
		{
			friendInfo.GetPhoto(loading.gameObject, photo.gameObject);
		}
	}

	public void Reset()
	{
		if (sendButton != null)
		{
			sendButton.isEnabled = true;
		}
		SetCheckboxChecked(true);
		// OnCheckboxChange is called directly so the callback is told the checked state.
		OnCheckboxChange();
	}

	public void SetCheckboxChecked(bool value)
	{
		if (checkbox != null)
		{
			checkbox.value = value;
		}
	}

	public void CheckboxCallback(Action<FriendInfo, bool> callback)
	{
		checkboxCallback = callback;
	}

	public void CheckboxCheck(List<FriendInfo> checkedFriends)
	{
		// Checked only when the list holds this friend; Contains uses reference equality, since
		// FriendInfo does not override Equals.
		SetCheckboxChecked(checkedFriends.Contains(friendInfo));
	}

	public void SetAfterSendAction(Action<FriendButton> action)
	{
		afterSendAction = action;
	}

	private void OnCheckboxChange()
	{
		if (checkboxCallback != null && checkbox != null)
		{
			checkboxCallback(friendInfo, checkbox.value);
		}
	}

	private void Send()
	{
		if (friendInfo == null)
		{
			return;
		}
		if (sendButton != null)
		{
			sendButton.isEnabled = false;
		}
		List<FriendInfo> friends = new List<FriendInfo> { friendInfo };
		if (GiftType == GiftType.LIFE)
		{
			Friends.SendGifts(friends, AfterSend);
		}
		else
		{
			Friends.RequestGifts(friends, GiftType, AfterSend);
		}
	}

	private void AfterSend()
	{
		if (afterSendAction != null)
		{
			afterSendAction(this);
		}
	}

	void OnClick()
	{
		// A tap opens the profile popup, except inside a mass popup or a profile popup.
		if (friendInfo != null && NGUITools.FindInParents<MassPopupGeneral>(gameObject) == null && NGUITools.FindInParents<FriendProfilePopupNew>(gameObject) == null)
		{
			FriendProfilePopup.ShowPopup(friendInfo);
		}
	}
}
