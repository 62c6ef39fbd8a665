/*
 * Decodes a response holding a list of gifts, a list of bonuses and an integer sl, and writes it
 * back in the same shape. DeserializeJson fills each list only when its array is present, reads
 * sl, then calls OnDeserialized; SerializeJson emits gifts, sl and bonuses in that order.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class P : RequestDecoder<P>
{
	public List<GiftResponse> gifts;
	public int sl;
	public List<BonusResponse> bonuses;

	#region Constructors

	public P()
	{
	}

	#endregion

	#region Deserializers

	public static P Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}


	public static P DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		P result = new P();
		JSONArray giftsArray = source.GetArray("gifts");
		// A missing "gifts" array leaves gifts null, and SerializeJson then omits the key; bonuses
		// below follow the same rule.
		if (giftsArray != null)
		{
			result.gifts = new List<GiftResponse>();
			foreach (JSONValue value in giftsArray)
			{
				result.gifts.Add(GiftResponse.DeserializeJson(value.Obj));
			}
		}
		// Read as a long and narrowed to int.
		result.sl = (int)(source.GetLong("sl"));
		JSONArray bonusesArray = source.GetArray("bonuses");
		if (bonusesArray != null)
		{
			result.bonuses = new List<BonusResponse>();
			foreach (JSONValue value in bonusesArray)
			{
				result.bonuses.Add(BonusResponse.DeserializeJson(value.Obj));
			}
		}
		result.OnDeserialized();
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
		jsonObject.Add("_t", "P");
		if (gifts != null)
		{
			JSONArray giftsArray = new JSONArray();
			foreach (GiftResponse gift in gifts)
			{
				// Null gifts are kept as JSON nulls so the array keeps its length and order;
				// bonuses are handled the same way.
				if (gift != null)
					giftsArray.Add(gift.SerializeJson());
				else
					giftsArray.Add(new JSONValue((JsonObject)null));
			}
			jsonObject.Add("gifts", giftsArray);
		}
		// An sl of 0 is treated as unset and omitted.
		if (sl != 0)
			jsonObject.Add("sl", (long)(sl));
		if (bonuses != null)
		{
			JSONArray bonusesArray = new JSONArray();
			foreach (BonusResponse bonus in bonuses)
			{
				if (bonus != null)
					bonusesArray.Add(bonus.SerializeJson());
				else
					bonusesArray.Add(new JSONValue((JsonObject)null));
			}
			jsonObject.Add("bonuses", bonusesArray);
		}
		return jsonObject;
	}

	#endregion
}
