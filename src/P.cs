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
		JSONArray jsonArray = source.GetArray("gifts");
		if (jsonArray != null)
		{
			result.gifts = new List<GiftResponse>();
			foreach (JSONValue var in jsonArray)
			{
				GiftResponse tmp0 = GiftResponse.DeserializeJson(var.Obj);
				result.gifts.Add(tmp0);
			}
		}
		result.sl = (int)(source.GetLong("sl"));
		JSONArray jsonArray1 = source.GetArray("bonuses");
		if (jsonArray1 != null)
		{
			result.bonuses = new List<BonusResponse>();
			foreach (JSONValue var in jsonArray1)
			{
				BonusResponse tmp1 = BonusResponse.DeserializeJson(var.Obj);
				result.bonuses.Add(tmp1);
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
			JSONArray tmp0 = new JSONArray();
			foreach (GiftResponse var in gifts)
			{
				if (var != null)
					tmp0.Add(var.SerializeJson());
				else
					tmp0.Add(new JSONValue((JsonObject)null));
			}
			jsonObject.Add("gifts", tmp0);
		}
		if (sl != 0)
			jsonObject.Add("sl", (long)(sl));
		if (bonuses != null)
		{
			JSONArray tmp1 = new JSONArray();
			foreach (BonusResponse var in bonuses)
			{
				if (var != null)
					tmp1.Add(var.SerializeJson());
				else
					tmp1.Add(new JSONValue((JsonObject)null));
			}
			jsonObject.Add("bonuses", tmp1);
		}
		return jsonObject;
	}

	#endregion
}
