/*
 * An enchant on a wealth type, active until expires in Unix milliseconds, or forever when expires
 * is 0. It can be read from and written to JSON.
 */
using System;
using Boomlagoon.JSON;

public class WealthEnchant
{
	public WealthType type;
	public long expires;

	public bool IsActive()
	{
		return expires == 0 || Utils.UnixTimeMillis() < expires;
	}

	public static WealthEnchant DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		WealthEnchant result = new WealthEnchant();
		// An unknown type name is only logged, and type then keeps its default value 0.
		try
		{
			result.type = (WealthType)Enum.Parse(typeof(WealthType), source.GetString("type"));
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogError("Enum parse error " + e);
		}
		result.expires = source.GetLong("expires");
		return result;
	}

	public JsonObject SerializeJson()
	{
		JsonObject result = new JsonObject();
		result.Add("_t", "WealthEnchant");
		result.Add("type", type.ToString());
		// An enchant that never ends is written without an expires key.
		if (expires != 0)
		{
			result.Add("expires", expires);
		}
		return result;
	}
}
