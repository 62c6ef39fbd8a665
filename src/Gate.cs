/*
 * Describes a board gate by cell, side and direction, and converts it to and from JSON objects.
 */
using System;
using Boomlagoon.JSON;

[Serializable]
public class Gate
{
	public int column;
	public int row;
	public GateSide side;
	public bool input;

	public static Gate DeserializeJson(JsonObject source)
	{
		if (source == null) return null;

		var result = new Gate();
		result.column = (int)source.GetLong("column");
		result.row = (int)source.GetLong("row");
		// GateSide.Up is passed to GetEnum alongside the key, and the side is written back as its
		// enum name.
		result.side = LevelConfig.GetEnum(source, "side", GateSide.Up);
		result.input = source.GetBoolean("input");
		return result;
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("column", (long)column);
		result.Add("row", (long)row);
		result.Add("side", side.ToString());
		// The input key is written only when true, so a gate with input false has no input entry.
		if (input) result.Add("input", true);
		return result;
	}
}
