/*
 * Offers to send a gift to one friend when gifts can be sent now. If sending is possible in
 * general but not yet, it shows a timer popup instead; otherwise it shows an invite popup. The
 * send button is wired once in ManualStart and reads whichever friend SetFriendInfo stored last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SendGiftPopup : IngamePopup
{
    public UISprite Loading;
    public UITexture PhotoTexture;
    public UILabel FriendNameLabel;
    public UIButton SendGiftButton;
    private FriendInfo friendInfo;

    public static void ShowPopup(FriendInfo friendInfo, Action onClose = null)
    {
        if (Auth.CanGiftsBeSentNow())
        {
            var popup = PrefabLibrary.GetPreloadedPopup(typeof(SendGiftPopup)) as SendGiftPopup;
            popup.SetFriendInfo(friendInfo);
            popup.onClose = onClose;
            popup.StartAnimation();
        }
        else if (Auth.CanGiftsBeSentInGeneral())
        {
            GiftNotSentTimerPopup.ShowPopup(onClose);
        } 
        else
        {
            GiftNotSentInvitePopup.ShowPopup(onClose);
        }
    }

    protected override void ManualStart()
    {
        EventDelegate.Set(SendGiftButton.onClick, delegate
		{
            // friendInfo is read at click time, so the handler set once still targets the current
            // friend; Close runs when the send completes.
            Friends.SendGifts(new List<FriendInfo>() { friendInfo }, Close);
		});
    }

    public void SetFriendInfo(FriendInfo newFriendInfo)
    {
        // A null friend is logged and replaced with a placeholder user, so the photo and name
        // calls below still have an object.
        if (newFriendInfo == null)
        {
            Debug.LogError("Sending gift to null?!");
            newFriendInfo = FriendInfo.GetUnknownUser(null);
        }
        this.friendInfo = newFriendInfo;
        friendInfo.GetPhoto(Loading.gameObject, PhotoTexture.gameObject);
        FriendNameLabel.text = friendInfo.GetFullName();

        if (SendGiftButton != null)
        {
            // The send button gets focus from here, which is why AutofocusSetFromCode returns
            // true.
            global::AutoFocusButton.Set(SendGiftButton.gameObject);
        }
    }

    protected internal override bool AutofocusSetFromCode()
    {
        return true;
    }
}
