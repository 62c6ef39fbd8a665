/*
 * Represents one change to a wealth balance: the wealth type, the delta, the resulting balance and
 * a transaction kind stored as text. The wealth type passes through Utils in both directions:
 * SerializeJson encodes the enum name with EncodeNonAsciiCharacters, and DeserializeJson decodes
 * it before parsing it back into WealthType.
 */
using System;
using System.Text;
using UnityEngine;
using Boomlagoon.JSON;


public class Transaction : AbstractRequest
{
    public WealthType type;
    public int delta;
    public int balance;
    /// <summary>
    /// Holds a TransactionType name as text; DeserializeJson does not check it against the enum.
    /// </summary>
    public string txType;

    #region Constructors

    public Transaction()
    {
    }

    public Transaction(WealthType type, int value, int balance, TransactionType txType)
    {
        this.type = type;
        delta = value;
        this.balance = balance;
        // Stores the enum member's name, so a member named X is kept as "X".
        this.txType = txType.ToString();
    }
    #endregion

    #region Deserializers

    public static Transaction Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static Transaction DeserializeJson(JsonObject source)
    {
        if (source == null)
            return null;
        var result = new Transaction();
        // RUBIES is the fallback when the type is empty or cannot be parsed.
        result.type = WealthType.RUBIES;
        try
        {
            string type = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("type"));
            // An empty decoded string keeps the fallback; a null or a name not in WealthType makes
            // Enum.Parse throw, which is logged and also keeps the fallback.
            if (type != string.Empty)
                result.type = (WealthType)Enum.Parse(typeof(WealthType), type);
        }
        catch (Exception e)
        {
            Debug.LogError("Enum parse error " + e);
        }

        result.delta = (int)(source.GetLong("delta"));
        result.balance = (int)(source.GetLong("balance"));
        result.txType = (source.GetString("txType"));
        return result;
    }

    #endregion

    #region Serializers

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }


    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", "Transaction");
        // type is written unconditionally, unlike the other fields, because an enum has no null
        // state.
        jsonObject.Add("type", Utils.EncodeNonAsciiCharacters(type.ToString()));
        // Zero delta or balance is omitted.
        if (delta != 0)
            jsonObject.Add("delta", (long)(delta));
        if (balance != 0)
            jsonObject.Add("balance", (long)(balance));
        if ((txType != null))
            jsonObject.Add("txType", txType);
        return jsonObject;
    }

    #endregion

    public override string url
    {
		get
		{
			throw new NotImplementedException();
		}
	}
}
