/*
 * Renders one mailbox entry. SetItem resolves the sender into a FriendInfo and picks the icon,
 * message and reward count from the item's GiftType; for game messages it clones a hidden template
 * sprite into a grid once per bonus. The row keeps the item so that Decline, wired to the close
 * button, can remove it from the progress mailbox, refresh mail listeners and send a rejection.
 * The owning MailBoxPopup can also read the item back through GetMailboxItem or accept it through
 * AcceptSingle. Selection state lives in the toggle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mail box button.
/// </summary>
public class MailBoxButton : MonoBehaviour
{
    /// <summary>
    /// Toggle.
    /// </summary>
    public UIToggle toggle;

    /// <summary>
    /// Message.
    /// </summary>
    public UILabel message;

    /// <summary>
    /// Friend button.
    /// </summary>
    public FriendButton friendButton;

    /// <summary>
    /// Max dimension of icon.
    /// </summary>
    public int MaxSpriteDimension = 65;

    /// <summary>
    /// Icon.
    /// </summary>
    public UISprite icon;

    /// <summary>
    /// Count.
    /// </summary>
    public UILabel count;

    /// <summary>
    /// Close.
    /// </summary>
    public UIButton close;

    /// <summary>
    /// Small button.
    /// </summary>
    public UISprite smallButton;

    /// <summary>
    /// Small panel.
    /// </summary>
    public UIGrid smallPanel;

    /// <summary>
    /// Popup.
    /// </summary>
    public MailBoxPopup popup;

    /// <summary>
    /// Set by SetItem after its null check; read by Decline and GetMailboxItem.
    /// </summary>
    private MailboxItem item;

    /// <summary>
    /// Accept on click.
    /// </summary>
    public bool acceptOnClick;

    /// <summary>
    /// Sets the item.
    /// </summary>
    /// <param name="item">Item.</param>
    public void SetItem(MailboxItem item)
    {
        // A null item leaves the row's earlier contents and stored item unchanged.
        if (item == null)
        {
            Debug.LogError("Mailbox item is null :(");
            return;
        }

        this.item = item;

        // close item
        EventDelegate.Set(this.close.onClick, this.Decline);

        // message text
        string message;

        // parse uid
        string senderUid = item.senderUid == null ? string.Empty : item.senderUid;

        // icon
        this.icon.spriteName = IconsHelper.Convert(item.type);
        this.icon.MakePixelPerfect(this.MaxSpriteDimension);

        FriendInfo friendInfo = null;
        // Items sent from the player's own uid, or with no sender uid, are shown as administrator
        // entries, and item.sender is passed along with the uid.
        if (senderUid == Auth.GetClientUid() || senderUid == string.Empty)
        {
            friendInfo = FriendInfo.GetAdministratorUser(senderUid, item.sender);
        }
        else
        {
            if (Friends.FriendExists(senderUid))
            {
                friendInfo = Friends.GetFriendInfo(senderUid);
            }
            else
            {
                // A sender missing from the friends list still gets a placeholder FriendInfo, so
                // the row can render.
                friendInfo = FriendInfo.GetUnknownUser(senderUid);
                Debug.Log("Got gift from unknown friend: " + senderUid);
                Debug.Log("Total friends: " + Friends.GetFriendsCount());
            }
        }

        this.SetFriendInfo(friendInfo);
        if (this.smallButton != null)
        {
            // The template small button is hidden here; AddSmallBonus clones it and activates each
            // clone.
            NGUITools.SetActive(this.smallButton.gameObject, false);
        }

        // switch by type
        this.count.text = string.Empty;
        string fullName = friendInfo.GetFullName();
        // Life and gift entries show +1. Unlock and unknown types leave the count empty, and
        // unknown types also get an empty message.
        switch (item.type)
        {
            case GiftType.LIFE:
                message = string.Format(Localization.Get("ReceivedLifeMailbox"), fullName);
                this.count.text = "+1";
                break;
            case GiftType.GIFT:
                message = string.Format(Localization.Get("SendMeALifeMailbox"), fullName);
                this.count.text = "+1";
                break;
            case GiftType.MESSAGE:
                message = string.Format(Localization.Get("MailBoxGameMessage"), item.sender, item.message);
                foreach (BonusItem bonusItem in item.items)
                {
                    try
                    {
                        // Each bonus type string is parsed by name into RewardType. Any exception
                        // from parsing or adding is logged and only that bonus is skipped, so the
                        // others still appear.
                        RewardType rewardType = (RewardType)Enum.Parse(typeof(RewardType), bonusItem.type);
                        this.AddSmallBonus(rewardType, bonusItem.amount, bonusItem.item);
                    }
                    catch (Exception)
                    {
                        Debug.LogError("Wrong item type:" + bonusItem.type);
                    }
                }

                break;
            case GiftType.UNLOCK:
                message = string.Format(Localization.Get("SendMeAKeyMailbox"), fullName);
                break;
            default:
                message = string.Empty;
                break;
        }

        this.message.text = message;
    }

    private void AddSmallBonus(RewardType rewardType, int amount, string itemName)
    {
        // Clones the template under smallPanel; the first UILabel found in the clone, inactive
        // ones included, receives the amount.
        UISprite newSmall = NGUITools.AddChild(this.smallPanel.gameObject, this.smallButton.gameObject).GetComponent<UISprite>();
        NGUITools.SetActive(newSmall.gameObject, true);
        UILabel countText = newSmall.gameObject.GetComponentsInChildren<UILabel>(true)[0];

        // icon
        newSmall.spriteName = IconsHelper.Convert(rewardType, itemName);
        newSmall.MakePixelPerfect(this.MaxSpriteDimension);

        if (countText != null)
        {
            // An amount of 5 gives "+5" and an amount of 1 gives "+1".
            if (amount > 1)
            {
                countText.text = "+" + amount;
            }
            else
            {
                countText.text = "+" + amount;
            }
        }

        // Once any bonus is added, the single icon and count are hidden and the grid is laid out
        // again with the new child.
        NGUITools.SetActive(this.icon.gameObject, false);
        NGUITools.SetActive(this.count.gameObject, false);

        this.smallPanel.Reposition();
    }

    private void Decline()
    {
        // The row is hidden and the item removed locally before any rejection is sent, so this
        // happens even when the sender cannot be resolved.
        NGUITools.SetActive(this.gameObject, false);
        The.progress.mailbox.RemoveByMailboxItem(this.item);
        GuiBase.UpdateResourceListeners(ResourceType.Mail, this.item.type + " rejected");

        List<FriendInfo> senders = new List<FriendInfo>();
        FriendInfo friend = Friends.GetFriendInfo(this.item.senderUid);

        // An unresolved sender is still rejected, using a FriendInfo that carries only the uid.
        if (friend == null)
        {
            Debug.LogError("Sender does not exist: " + this.item.senderUid);
            senders.Add(new FriendInfo { uid = this.item.senderUid });
            Friends.RejectGiftRequest(senders, this.item.id);
            return;
        }

        senders.Add(friend);
        // Only key and life requests send a rejection; other types are just removed.
        switch (this.item.type)
        {
            case GiftType.UNLOCK:
                Friends.RejectGiftRequest(senders, this.item.id);
                Debug.Log("Unlock key request rejected");
                break;
            case GiftType.GIFT:
                Friends.RejectGiftRequest(senders, this.item.id);
                Debug.Log("Life request rejected");
                break;
            default:
                break;
        }

        // This expiry check runs after removal and rejection, so it only logs.
        if (this.item.Expired())
        {
            Debug.LogError("Item is already expired~!");
            return;
        }
    }

    /// <summary>
    /// Sets the position.
    /// </summary>
    /// <param name="i">I.</param>
    /// <param name="paddingY">Padding y.</param>
    public void SetPosition(int i, int paddingY)
    {
        // Rows stack downward from the parent origin: i = 3 with paddingY 80 puts the row at y =
        // -240.
        float y = i * paddingY;
        this.transform.localPosition = new Vector3(0, -y, 0);
    }

    /// <summary>
    /// Sets the friend info.
    /// </summary>
    /// <param name="newFriendInfo">New friend info.</param>
    public void SetFriendInfo(FriendInfo newFriendInfo)
    {
        // friend
        this.friendButton.SetFriendInfo(newFriendInfo);
        // ManualStart follows SetFriendInfo every time the friend changes.
        this.friendButton.ManualStart();
    }

    /// <summary>
    /// Accepts the single.
    /// </summary>
    public void AcceptSingle()
    {
        // A click accepts only when the flag is set and an owning popup is assigned; otherwise it
        // does nothing.
        if (this.acceptOnClick && this.popup != null)
        {
            this.popup.AcceptSingle(this);
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="MailBoxButton"/> is selected.
    /// </summary>
    /// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
    public bool Selected
    {
        get
        {
            return this.toggle.value;
        }

        set
        {
            this.toggle.value = value;
        }
    }

    /// <summary>
    /// Gets the mailbox item.
    /// </summary>
    /// <returns>The mailbox item.</returns>
    public MailboxItem GetMailboxItem()
    {
        return this.item;
    }
}
