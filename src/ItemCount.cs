/*
 * Counts items of one kind and color, with JSON conversion and a text form like 3xKind/Color.
 */
using System;
using Boomlagoon.JSON;

[Serializable]
public class ItemCount
{
	public ItemKind ItemKind;
	public ColorKind Color;
	public int Count;

	public void Decrease()
	{
		// No floor is applied, so repeated calls can take Count below zero.
		Count--;
	}

	public override string ToString()
	{
		return Count + "x" + ItemKind + "/" + Color;
	}

	public static ItemCount DeserializeJson(JsonObject source)
	{
		if (source == null) return null;

		var result = new ItemCount();
		result.ItemKind = LevelConfig.GetEnum(source, "ItemKind", ItemKind.None);
		// ColorKind.Random is passed to GetEnum here and is also the value SerializeJson leaves
		// out.
		result.Color = LevelConfig.GetEnum(source, "Color", ColorKind.Random);
		result.Count = (int)source.GetLong("Count");
		return result;
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("ItemKind", ItemKind.ToString());
		// Random color is omitted, so the most common case stays out of the saved JSON.
		if (Color != ColorKind.Random) result.Add("Color", Color.ToString());
		result.Add("Count", (long)Count);
		return result;
	}
}
