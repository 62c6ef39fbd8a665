/*
 * Holds one item generator entry of a level (item kind, color, count and interval) and converts it
 * to and from a JSON object. LevelConfig reads and writes its ItemGenerator list through these two
 * methods.
 */
using System;
using Boomlagoon.JSON;

[Serializable]
public class ItemGeneratorConfig
{
	public ItemKind ItemKind;
	public ColorKind ColorKind;
	public int Count;
	public int Interval;

	public static ItemGeneratorConfig DeserializeJson(JsonObject source)
	{
		// A null source gives null, so the list that GetList builds can hold a null entry.
		if (source == null) return null;

		var result = new ItemGeneratorConfig();
		result.ItemKind = LevelConfig.GetEnum(source, "ItemKind", ItemKind.None);
		result.ColorKind = LevelConfig.GetEnum(source, "ColorKind", ColorKind.Random);
		result.Count = (int)source.GetLong("Count");
		result.Interval = (int)source.GetLong("Interval");
		return result;
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("ItemKind", ItemKind.ToString());
		// Random is the default when reading, so it is left out when writing and still reads back
		// unchanged.
		if (ColorKind != ColorKind.Random) result.Add("ColorKind", ColorKind.ToString());
		result.Add("Count", (long)Count);
		result.Add("Interval", (long)Interval);
		return result;
	}
}
