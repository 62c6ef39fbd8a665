/*
 * Represents one mailbox gift with its sender, message, bonus items and expiry, and converts it to
 * and from JSON. The data-string constructor chains to the full constructor first. It then either
 * parses data as a JSON object for message, sender and items, or keeps data as a plain message.
 * SerializeJson and DeserializeJson use the same field names, so an item written by one can be
 * read by the other.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class MailboxItem
{
	public string id;
	public GiftType type;
	public string senderUid;
	public string sender;
	public string data;
	public string message;
	/// <summary>
	/// Starts as an empty list so DeserializeJson can add to it; the full constructor replaces it
	/// with the list passed in.
	/// </summary>
	public List<BonusItem> items = new List<BonusItem>();
	/// <summary>
	/// Expiry in Unix milliseconds, compared against Utils.UnixTimeMillis in Expired.
	/// </summary>
	public long expires;
	/// <summary>
	/// Seconds, not milliseconds: the full constructor divides the millisecond date by 1000.
	/// </summary>
	public int sentTime;

	public MailboxItem()
	{
	}

	public MailboxItem(string id, GiftType type, string uid, string data, long expires, long date) : this(id, type, uid, expires, date, new List<BonusItem>())
	{
		this.data = data;
		// Only data starting with '{' is parsed. Anything else, including null or empty, becomes
		// the message, and no sender or items are read.
		JsonObject json = string.IsNullOrEmpty(data) || !data.StartsWith("{") ? null : JsonObject.Parse(data);
		if (json == null)
		{
			message = data;
			return;
		}
		message = json.GetString("message");
		sender = json.GetString("sender");
		JSONArray list = json.GetArray("items");
		if (list != null)
		{
			foreach (JSONValue value in list)
			{
				items.Add(BonusItem.DeserializeJson(value.Obj));
			}
		}
	}

	public MailboxItem(string id, GiftType type, string uid, long expires, long date, List<BonusItem> items)
	{
		this.id = id;
		this.type = type;
		senderUid = uid;
		this.expires = expires;
		// Integer division drops the remainder, so a date of 5999 ms gives 5.
		sentTime = (int)(date / 1000);
		this.items = items;
	}

	public bool Expired()
	{
		return Utils.UnixTimeMillis() > expires;
	}

	public override string ToString()
	{
		return string.Format("MailboxItem {0} {1} from {2}", id, type, senderUid);
	}

	public static MailboxItem DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		MailboxItem result = new MailboxItem();
		result.id = source.GetString("id");
		try
		{
			// A missing or unknown type name throws and is logged. The type stays at the enum
			// default while the other fields still load.
			result.type = (GiftType)Enum.Parse(typeof(GiftType), source.GetString("type"));
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogError("Enum parse error " + e);
		}
		result.senderUid = source.GetString("senderUid");
		result.sender = source.GetString("sender");
		result.data = source.GetString("data");
		result.message = source.GetString("message");
		JSONArray list = source.GetArray("items");
		if (list != null)
		{
			foreach (JSONValue value in list)
			{
				result.items.Add(BonusItem.DeserializeJson(value.Obj));
			}
		}
		result.expires = source.GetLong("expires");
		// Read as long and narrowed to int, matching the widening cast in SerializeJson.
		result.sentTime = (int)source.GetLong("sentTime");
		return result;
	}

	public JsonObject SerializeJson()
	{
		JsonObject result = new JsonObject();
		// A type tag written ahead of the fields; DeserializeJson does not read it.
		result.Add("_t", "MailboxItem");
		result.Add("type", type.ToString());
		// Null strings are left out, while type, items, expires and sentTime are always written;
		// an empty items list becomes an empty array.
		if (id != null)
		{
			result.Add("id", id);
		}
		if (senderUid != null)
		{
			result.Add("senderUid", senderUid);
		}
		if (sender != null)
		{
			result.Add("sender", sender);
		}
		if (data != null)
		{
			result.Add("data", data);
		}
		if (message != null)
		{
			result.Add("message", message);
		}
		JSONArray list = new JSONArray();
		foreach (BonusItem item in items)
		{
			list.Add(item.SerializeJson());
		}
		result.Add("items", list);
		result.Add("expires", expires);
		result.Add("sentTime", (long)sentTime);
		return result;
	}
}
