/*
 * Holds the settings of one level-grid cell and converts them to and from JSON. SerializeJson
 * writes a key only when its field differs from the value DeserializeJson falls back to for a
 * missing key, so the defaults in both methods must be changed together.
 */
using System;
using Boomlagoon.JSON;

// JSON holds only what differs from LevelConfigBoard.GetDefaultCell(), so a default cell is {}.
[Serializable]
public class CellConfig
{
	public bool isAvalable;
	public bool isPassable;
	public GravityDirection gravity;
	public GeneratorState generator;
	public ItemKind startItem;
	public ColorKind startColor;
	public CellKind cellKind;
	public bool cage;
	public bool collector;
	public int lives;
	public bool wall;
	public bool wallHorizontal;
	public bool teleport;
	public int teleportColumn;
	public int teleportRow;

	/// <summary>
	/// Resets only the item-related fields; availability, gravity, generator, walls and teleport
	/// keep their current values.
	/// </summary>
	public void Clear()
	{
		startItem = ItemKind.None;
		startColor = ColorKind.Random;
		cellKind = CellKind.Normal;
		cage = false;
		lives = 0;
	}

	public void SetDefault()
	{
		// Clear runs first, and its startItem of None is then replaced by Normal.
		Clear();
		startItem = ItemKind.Normal;
		isAvalable = true;
		isPassable = false;
		gravity = GravityDirection.Down;
		generator = GeneratorState.Default;
		collector = false;
		wall = false;
		wallHorizontal = false;
		teleport = false;
		teleportColumn = 0;
		teleportRow = 0;
	}

	public static CellConfig DeserializeJson(JsonObject source)
	{
		if (source == null) return null;

		var result = LevelConfigBoard.GetDefaultCell();
		// Availability counts as true when the key is missing, because SerializeJson writes it
		// only when it is false.
		result.isAvalable = !source.ContainsKey("isAvalable") || source.GetBoolean("isAvalable");
		result.isPassable = source.GetBoolean("isPassable");
		result.gravity = LevelConfig.GetEnum(source, "gravity", GravityDirection.Down);
		result.generator = LevelConfig.GetEnum(source, "generator", GeneratorState.Default);
		result.startItem = LevelConfig.GetEnum(source, "startItem", ItemKind.Normal);
		result.startColor = LevelConfig.GetEnum(source, "startColor", ColorKind.Random);
		result.cellKind = LevelConfig.GetEnum(source, "cellKind", CellKind.Normal);
		result.cage = source.GetBoolean("cage");
		result.collector = source.GetBoolean("collector");
		// Integer fields are read as long and narrowed to int.
		result.lives = (int)source.GetLong("lives");
		result.wall = source.GetBoolean("wall");
		result.wallHorizontal = source.GetBoolean("wallHorizontal");
		result.teleport = source.GetBoolean("teleport");
		result.teleportColumn = (int)source.GetLong("teleportColumn");
		result.teleportRow = (int)source.GetLong("teleportRow");
		return result;
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		if (!isAvalable) result.Add("isAvalable", false);
		if (isPassable) result.Add("isPassable", true);
		if (gravity != GravityDirection.Down) result.Add("gravity", gravity.ToString());
		if (generator != GeneratorState.Default) result.Add("generator", generator.ToString());
		if (startItem != ItemKind.Normal) result.Add("startItem", startItem.ToString());
		if (startColor != ColorKind.Random) result.Add("startColor", startColor.ToString());
		if (cellKind != CellKind.Normal) result.Add("cellKind", cellKind.ToString());
		if (cage) result.Add("cage", true);
		if (collector) result.Add("collector", true);
		if (lives != 0) result.Add("lives", (long)lives);
		if (wall) result.Add("wall", true);
		if (wallHorizontal) result.Add("wallHorizontal", true);
		// Teleport coordinates are written only together with the teleport flag, so coordinates on
		// a cell with teleport off are not kept.
		if (teleport)
		{
			result.Add("teleport", true);
			result.Add("teleportColumn", (long)teleportColumn);
			result.Add("teleportRow", (long)teleportRow);
		}
		return result;
	}
}
