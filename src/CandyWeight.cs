/*
 * A candy kind, colour and weight, read from and written to level JSON.
 */
using System;
using Boomlagoon.JSON;

[Serializable]
public class CandyWeight
{
	public ItemKind candy;
	public ColorKind color;
	public int weight;

	public static CandyWeight DeserializeJson(JsonObject source)
	{
		if (source == null) return null;

		var result = new CandyWeight();
		result.candy = LevelConfig.GetEnum(source, "candy", ItemKind.Normal);
		result.color = LevelConfig.GetEnum(source, "color", ColorKind.Random);
		result.weight = (int)source.GetLong("weight");
		return result;
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("candy", candy.ToString());
		// Random is the default when reading, so leaving it out when writing still round-trips.
		if (color != ColorKind.Random) result.Add("color", color.ToString());
		result.Add("weight", (long)weight);
		return result;
	}
}
