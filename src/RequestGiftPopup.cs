/*
 * Shows a friend's request for a life or key and lets the player accept or decline it. SetGift
 * gathers this request and every other pending request of the same type into friendGifts, fills in
 * the requester's photo and name, and picks single or mass wording. AcceptRequest and
 * DeclineRequest answer each gathered request one friend at a time, remove it from the mailbox,
 * then close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RequestGiftPopup : IngamePopup
{
    public UISprite Loading;
    public UITexture PhotoTexture;
    public UILabel FriendNameLabel;
    public UILabel PopupDescription;
    private FriendInfo friendInfo;
    /// <summary>
    /// Counts the pending same-type requests other than the shown one, and chooses between the
    /// single and mass paths.
    /// </summary>
    private int giftsFromOtherFriends = 0;
    
    /// <summary>
    /// Holds the shown request first, followed by the others of the same type.
    /// </summary>
    private List<GiftResponse> friendGifts = new List<GiftResponse>();
    private GiftResponse giftResponse;

    public static void ShowPopup(GiftResponse giftResponse, List<GiftResponse> currentGifts, GiftType giftType, Action onClose = null)
    {
        if (giftType != GiftType.GIFT)
        {
            UnityEngine.Debug.LogError("Wrong gift type!=GiftType.GIFT" + giftResponse);
        }
        // When the prefab is missing, the method returns without calling onClose.
        if (!PrefabLibrary.PopupExists(typeof(RequestGiftPopup)))
        {
            UnityEngine.Debug.LogWarning("RequestGiftPopup not found!");
            return;
        }
        var popup = PrefabLibrary.GetPreloadedPopup(typeof(RequestGiftPopup)) as RequestGiftPopup;
        popup.SetGift(giftResponse, giftType, currentGifts);
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    private void SetFriendInfo(FriendInfo newFriendInfo)
    {
        this.friendInfo = newFriendInfo;
        friendInfo.GetPhoto(Loading.gameObject, PhotoTexture.gameObject);
        FriendNameLabel.text = friendInfo.GetFullName();
    }
    
    public void AcceptRequest()
    {
        UnityEngine.Debug.Log("Sending gift!");
        // The mass path also covers the shown request, because friendGifts starts with it.
        if (giftsFromOtherFriends > 0)
        {
            UnityEngine.Debug.Log("Gifts accepting to:" + giftsFromOtherFriends);
            foreach (var giftInfo in friendGifts)
            {
                var friend = Friends.GetFriendInfo(giftInfo.uid);
                // A request whose friend is not found is logged and stays in the mailbox.
                if (friend != null)
                {
                    Friends.AcceptGiftRequest(new List<FriendInfo>() { friend }, giftInfo.id);
                    The.progress.mailbox.RemoveByGiftResponse(giftInfo);
                }
                else
                {
                    UnityEngine.Debug.LogError("FriendInfo is null, while mass accepting!");
                }
            }
        } else
        {
            // The single path uses friendInfo set by SetGift, which can be a placeholder user for
            // an unknown requester.
            Friends.AcceptGiftRequest(new List<FriendInfo>() { friendInfo }, giftResponse.id);
            The.progress.mailbox.RemoveByGiftResponse(giftResponse);
        }
        Close();
    }
    
    public void DeclineRequest()
    {
        UnityEngine.Debug.Log("Not sending gift!");
        // Mirrors AcceptRequest, but rejects each request instead.
        if (giftsFromOtherFriends > 0)
        {
            UnityEngine.Debug.Log("Gifts declining to:" + giftsFromOtherFriends);
            foreach (var giftInfo in friendGifts)
            {
                var friend = Friends.GetFriendInfo(giftInfo.uid);
                if (friend != null)
                {
                    Friends.RejectGiftRequest(new List<FriendInfo>() { friend }, giftInfo.id);
                    The.progress.mailbox.RemoveByGiftResponse(giftInfo);
                }
                else
                {
                    UnityEngine.Debug.LogError("FriendInfo is null, while mass declining!");
                }
            }
        } else
        {
            Friends.RejectGiftRequest(new List<FriendInfo>() { friendInfo }, giftResponse.id);
            The.progress.mailbox.RemoveByGiftResponse(giftResponse);
        }
        Close();
    }
    
    internal void SetGift(GiftResponse newGiftResponse, GiftType giftType, List<GiftResponse> currentGifts)
    {
        this.giftResponse = newGiftResponse;
        string friendSocialId = string.Empty;
        if (giftResponse != null && giftResponse.uid != null)
        {
            friendSocialId = giftResponse.uid;
        }
        giftsFromOtherFriends = 0;
        // A new list is made each time, so requests from an earlier showing of the reused popup
        // are not kept.
        friendGifts = new List<GiftResponse> { giftResponse };
        foreach (var g in currentGifts)
        {
            if (g.id != giftResponse.id && g.type == giftResponse.type)
            {
                giftsFromOtherFriends++;
                friendGifts.Add(g);
            }
        }
        UnityEngine.Debug.Log("Total same type gifts found:" + giftsFromOtherFriends);
        if (Friends.FriendExists(friendSocialId))
        {
            SetFriendInfo(Friends.GetFriendInfo(friendSocialId));
        }
        else
        {
            SetFriendInfo(FriendInfo.GetUnknownUser(friendSocialId));
            UnityEngine.Debug.Log("Got gift request from unknown friend: " + friendSocialId);
            UnityEngine.Debug.Log("Total friends: " + Friends.GetFriendsCount());
        }
        string multipleText = Localization.Get("SendLifeMassRequestDescr");
        string singleText = Localization.Get("SendLifeRequestDescr");
        // UNLOCK requests use the key wording; any other type uses the life wording.
        if (giftResponse.type == GiftType.UNLOCK)
        {
            multipleText = Localization.Get("SendKeyMassRequestDescr");
            singleText = Localization.Get("SendKeyRequestDescr");
        }
        if (giftsFromOtherFriends > 0)
        {
            // With 2 other requests, the mass text is formatted with the requester's name and 2;
            // the single text is used as is.
            PopupDescription.text = String.Format(multipleText, friendInfo.GetFullName(), giftsFromOtherFriends);
        }
        else
        {
            PopupDescription.text = singleText;
        }       
    }
}
