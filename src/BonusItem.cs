/*
 * Holds one reward entry (a type name, an item name and an amount) and converts it to and from
 * JSON with the Boomlagoon library. The serialized object carries a "_t" tag naming the class, and
 * Mailbox.Add reads these entries from gift data.
 */
using System;
using Boomlagoon.JSON;

public class BonusItem
{
    public string type;
    public string item;
    public int amount;

    public BonusItem()
    {
    }

    public override string ToString()
    {
        return "Type: " + type + " Item: " + item + " Amount: " + amount;
    }

    public static BonusItem Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static BonusItem DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        return new BonusItem
        {
            type = source.GetString("type"),
            item = source.GetString("item"),
            amount = (int) source.GetLong("amount")
        };
    }

    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        var target = new JsonObject();
        target.Add("_t", new JSONValue("BonusItem"));

        // Null strings and a zero amount are left out of the output rather than written as null or
        // 0.
        if (type != null)
        {
            target.Add("type", new JSONValue(type));
        }

        if (item != null)
        {
            target.Add("item", new JSONValue(item));
        }

        if (amount != 0)
        {
            target.Add("amount", new JSONValue(amount));
        }
        return target;
    }
}
