/*
 * Keeps the player's received gifts as a list of MailboxItem, capped at 30 and pruned of expired
 * or null entries whenever it is read. Gift intake goes through Add(GiftResponse), which rejects
 * duplicate ids, evicts the entry expiring soonest when full, applies legacy negative-amount
 * rewards at once and stores the rest for three days. Every change is persisted through
 * Saves.SaveProgress, and the list round-trips through JSON for saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Boomlagoon.JSON;
using UnityEngine;

public class Mailbox
{
    /// <summary>
    /// 3 × 86,400 × 1,000 = 259,200,000 milliseconds, added to the current Unix time in
    /// milliseconds.
    /// </summary>
    private const long ExpirationTime = 3*86400*1*1000; // 3 DAYS
    private const int Capacity = 30;

    public List<MailboxItem> items = new List<MailboxItem>();

    public Mailbox()
    {
    }

    public List<MailboxItem> GetItems()
    {
        Expire();
        return items;
    }

    public void CleanAll()
    {
        items = new List<MailboxItem>();
    }

    /// <summary>
    /// Builds a new list instead of removing entries in place, and saves only when the count
    /// changed.
    /// </summary>
    private void Expire()
    {
        List<MailboxItem> oldItems = items;
        items = new List<MailboxItem>();
        foreach (var item in oldItems)
        {
            if (item != null && !item.Expired())
            {
                items.Add(item);
            }
            else
            {
                Debug.Log(item + " expired");
            }
        }
        
        if (items.Count != oldItems.Count) Saves.SaveProgress();
    }

    public int Count()
    {
        Expire();
        return items.Count;
    }

    public bool Contains(GiftResponse gift)
    {
        Expire();
        foreach (var item in items)
        {
            if (gift.id == item.id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Stores the item as given, with no duplicate, capacity or expiry check.
    /// </summary>
    public bool Add(MailboxItem item)
    {
        items.Add(item);
        Saves.SaveProgress();
        return true;
    }

    public bool Add(GiftResponse gift)
    {
        if (Contains(gift))
        {
            return false;
        }

        FreeOldestMailIfFull();

        long expires = Utils.UnixTimeMillis() + ExpirationTime;
        MailboxItem mailboxItem =
            new MailboxItem(gift.id, gift.type, gift.uid, gift.data, expires, gift.date);
        
        // Legacy mailbox data support.
        List<BonusItem> tmpItems = new List<BonusItem>(mailboxItem.items); // copy of mailboxItem.items
        // Iterates a copy because entries are removed from mailboxItem.items inside the loop. A
        // negative amount whose type parses as a RewardType is applied immediately and dropped
        // from the mail; an unparsable type is logged and the entry is kept.
        foreach (var bonusItem in tmpItems)
        {
            RewardType type;
            if (bonusItem.amount < 0)
            {
                try
                {
                    type = (RewardType)Enum.Parse(typeof(RewardType), bonusItem.type);
                    RewardHelper.Process(type, bonusItem.amount, bonusItem.item, bonusItem.item);
                    mailboxItem.items.Remove(bonusItem);
                }
                catch (Exception)
                {
                    Debug.Log("Wrong bonus type:" + bonusItem.type);
                }
            }
        }

        // A second UNLOCK gift from a sender already in the mailbox is not stored, yet still
        // counts as accepted.
        if (gift.type == GiftType.UNLOCK)
        {
            foreach (var savedMailItem in items)
            {
                if (savedMailItem.type == GiftType.UNLOCK && savedMailItem.senderUid == gift.uid)
                {
                    Saves.SaveProgress();
                    return true;
                }
            }
        }
        
        Add(mailboxItem);
        Saves.SaveProgress();
        return true;
    }

    private void FreeOldestMailIfFull()
    {
        Expire();

        if (items.Count > 0 && items.Count >= Capacity)
        {   
            // Removes one entry, the one with the earliest expiry time, to make room for the new
            // gift.
            MailboxItem item = items.OrderBy(x => x.expires).First();
            items.Remove(item);
        }
    }

    public void RemoveByMailboxItem(MailboxItem toRemove)
    {
        if (Count() == 0)
        {
            return;
        }

        foreach (var item in items)
        {
            if (item.id == toRemove.id)
            {
                Debug.Log("Removing:" + item);
                items.Remove(item);
                // Stopping after the first match is required, because continuing the foreach after
                // Remove would throw on the modified list.
                break;
            }
        }

        Saves.SaveProgress();
    }

    public void RemoveByGiftResponse(GiftResponse gift)
    {
        if (!Contains(gift))
        {
            return;
        }

        if (items.RemoveAll(item => item.id == gift.id) > 0)
        {
            Saves.SaveProgress();
        }
    }

    public static bool ShowMailBox()
    {
            bool showMailBox = The.config.HasFlag(Flag.ShowMailBox);
            if(!showMailBox)Debug.LogError("Todo: Tamsin, add mailbox");
            return showMailBox;
    }


    public static Mailbox Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static Mailbox DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        Mailbox target = new Mailbox();

        JSONArray items = source.GetArray("items");
        // A missing items array keeps the empty list set up by the constructor.
        if (items != null)
        {
            target.items = new List<MailboxItem>();
            foreach (var jsonValue in items)
            {
                MailboxItem item = MailboxItem.DeserializeJson(jsonValue.Obj);
                target.items.Add(item);
            }
        }

        return target;
    }

    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        var target = new JsonObject();
        target.Add("_t", new JSONValue("Mailbox"));

        if (items != null)
        {
            var jsonArray = new JSONArray();
            foreach (var item in items)
            {
                if (item != null)
                {
                    jsonArray.Add(item.SerializeJson());
                }
                else
                {
                    // Null entries are written as JSON nulls so that positions in the array are
                    // preserved.
                    jsonArray.Add(new JSONValue((JsonObject) null)); // value null
                }
            }
            target.Add("items", jsonArray);
        }

        return target;
    }
}
