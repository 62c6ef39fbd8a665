/*
 * Tells the player a life or key gift arrived from a friend and offers to gift back. SetGift
 * counts the other pending gifts of the same type and collects their senders. It then calls
 * SetFriendInfo, which writes the sender's name and builds the title from that count. Finally
 * SetGift picks a description from the current lives or remaining keys. The gift-back button sends
 * to the sender and every collected friend in one call, then closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReceivedGiftPopup : IngamePopup
{
    public UISprite Loading;
    public UITexture PhotoTexture;
    public UILabel FriendNameLabel;
    public UILabel FriendSurenameLabel;
    public UILabel FriendFullNameLabel;
    public UILabel PopupName;
    public UILabel PopupDescr;
    public UIButton GiftBackButton;
    private FriendInfo friendInfo;
    /// <summary>
    /// Counts the other pending gifts of the same type, including ones whose sender could not be
    /// found.
    /// </summary>
    private int giftsFromOtherFriends = 0;
    private GiftResponse giftResponse;
    /// <summary>
    /// Holds only the senders of other gifts who were found in Friends, so it can be shorter than
    /// giftsFromOtherFriends.
    /// </summary>
    private List<FriendInfo> friendInfos = new List<FriendInfo>();

    /// <summary>
    /// An unexpected gift type is only logged, and the popup is still shown.
    /// </summary>
    public static void ShowPopup(GiftResponse giftResponse, List<GiftResponse> currentGifts, GiftType giftType, Action onClose = null)
    {
        if (giftType != GiftType.LIFE)
        {
            Debug.LogError("Wrong gift type!=GiftType.LIFE" + giftResponse);
        }
        var popup = PrefabLibrary.GetPreloadedPopup(typeof(ReceivedGiftPopup)) as ReceivedGiftPopup;
        popup.SetGift(giftResponse, currentGifts);
        popup.onClose = onClose;
        popup.StartAnimation();
    }
    
    public void SetFriendInfo(FriendInfo newFriendInfo)
    {
        this.friendInfo = newFriendInfo;
        friendInfo.GetPhoto(Loading.gameObject, PhotoTexture.gameObject);
        if (FriendNameLabel != null) FriendNameLabel.text = friendInfo.GetName();
        if (FriendSurenameLabel != null) FriendSurenameLabel.text = friendInfo.GetLastName();
        if (FriendFullNameLabel != null) FriendFullNameLabel.text = friendInfo.GetFullName();
        string multipleText = Localization.Get("ReceivedGiftFromAdditional");
        string singleText = Localization.Get("ReceivedGiftFrom");
        // Key gifts use the key wording; any other type uses the gift wording.
        if (giftResponse.type == GiftType.UNLOCK_ACCEPTED)
        {
            multipleText = Localization.Get("ReceivedKeyFromAdditional");
            singleText = Localization.Get("ReceivedKeyFrom");
        }
        // With 2 other gifts, the multiple text is formatted with the sender's full name and 2;
        // with none, only the name is used.
        if (giftsFromOtherFriends > 0)
        {
            PopupName.text = String.Format(multipleText, friendInfo.GetFullName(), giftsFromOtherFriends);
        }
        else
        {
            PopupName.text = String.Format(singleText, friendInfo.GetFullName());
        }
        // When gifts can be sent now, the gift-back button takes the place of the close button;
        // otherwise only the close button shows.
        if (Auth.CanGiftsBeSentNow())
        {
            NGUITools.SetActiveSelf(CloseButton.gameObject, false);
            NGUITools.SetActiveSelf(GiftBackButton.gameObject, true);
            EventDelegate.Set(GiftBackButton.onClick, delegate
            {
                SlowHide(false);
                if (giftsFromOtherFriends == 0 || friendInfos == null || friendInfos.Count == 0)
                {
                    // With no other gifts or no found senders, the gift goes back to this sender
                    // only.
                    Friends.SendGifts(new List<FriendInfo> { friendInfo }, Close);
                } else
                {
                    // Copies the collected senders and appends this sender, so one send covers all
                    // of them; Close runs as the completion callback.
                    Friends.SendGifts(new List<FriendInfo>(friendInfos) { friendInfo }, Close);
                }
            });
        } 
        else
        {
            NGUITools.SetActiveSelf(CloseButton.gameObject, true);
            NGUITools.SetActiveSelf(GiftBackButton.gameObject, false);
        }
    }
    
    /// <summary>
    /// Order matters here: giftResponse and giftsFromOtherFriends must be set before SetFriendInfo
    /// runs, because it reads both of them.
    /// </summary>
    public void SetGift(GiftResponse newGiftResponse, List<GiftResponse> currentGifts)
    {
        this.giftResponse = newGiftResponse;
        string friendSocialId = string.Empty;
        if (giftResponse != null && giftResponse.uid != null)
        {
            friendSocialId = giftResponse.uid;
        }
        // The count and the list are reset because the preloaded popup is reused for each gift.
        giftsFromOtherFriends = 0;
        friendInfos.Clear();
        foreach (var g in currentGifts)
        {
            // The shown gift is skipped by id, so with 3 pending life gifts including this one,
            // the count becomes 2.
            if (g.id != giftResponse.id && g.type == giftResponse.type)
            {
                giftsFromOtherFriends++;
                var friendOther = Friends.GetFriendInfo(g.uid);
                if (friendOther != null)
                {
                    friendInfos.Add(friendOther);
                } else
                {
                    Debug.LogError("FriendInfo is null for gift: "+g.uid+", while adding predefined friends in mass send list!");
                    Debug.Log(g); 
                }
            }
        }
        
        if (Friends.FriendExists(friendSocialId))
        {
            // An unknown sender still gets a placeholder user, so the labels are filled either
            // way.
            SetFriendInfo(Friends.GetFriendInfo(friendSocialId));
        }
        else
        {
            SetFriendInfo(FriendInfo.GetUnknownUser(friendSocialId));
            Debug.Log("Got gift from unknown friend: " + friendSocialId);
            Debug.Log("Total friends: " + Friends.GetFriendsCount());
        }
        Debug.Log(giftResponse.type);
        if (giftResponse.type == GiftType.LIFE)
        {
            string description = string.Empty;
            int livesCount = Wealth.Get(WealthType.LIVES);  
            // Below the lives cap, the total gifts are shown, for example 2 others plus this one
            // gives 3; at the cap, a max-lives text is shown instead.
            if (livesCount < The.rubySetup.MaxLives)
            {                
                description = String.Format(Localization.Get("ReceivedGiftDescr"), (giftsFromOtherFriends+1)+" [life]");
            } else
            {
                description = Localization.Get("ReceivedGiftsMaxDescr");
            }
            PopupDescr.text = description;
        } 
        else
        {
            string description;
            var currentCampaign = ProgressLogic.GetCurrentLevelAndCampaign();
            // Key gifts show their count only while the current campaign level still needs keys.
            if (ProgressLogic.GetRemainingKeys(currentCampaign.campaign, currentCampaign.levelIndex) > 0)
            {                
                description = String.Format(Localization.Get("ReceivedKeysDescr"), (giftsFromOtherFriends+1)+" [key]");
            } else
            {
                description = Localization.Get("ReceivedKeysMaxDescr");
            }
            PopupDescr.text = description;
        }
    }
}
