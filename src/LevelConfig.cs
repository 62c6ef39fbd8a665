/*
 * Level definition: grid size, colour count, goals, generators, tutorial and per-cell configs kept
 * as rows of cells, with a field-by-field JSON round trip. DeserializeJson adds a LevelConfig
 * component to the given GameObject, fills it with a fallback for each missing key and then calls
 * Check to pad the rows. Callers use coordinates in the visible grid, which are shifted by offsetX
 * and offsetY into rows. The stored board can therefore be larger than numberOfRows by
 * numberOfColumns. The counting helpers scan only the visible area.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Boomlagoon.JSON;
using UnityEngine;

public class LevelConfig : LevelConfigAbstract
{
	public int numberOfRows = 9;
	public int numberOfColumns = 9;
	public int numberOfColours = 5;
	public List<ItemCount> TargetCandies = new List<ItemCount>();
	public List<ItemGeneratorConfig> ItemGenerator = new List<ItemGeneratorConfig>();
	public List<CandyWeight> ChangelingWeights = new List<CandyWeight>();
	public bool IsChocolateTimer;
	public pfloat ChocolateSpawnDelay;
	public bool ignoreComboOnMove;
	public pfloat addTimeForEveryMove;
	public int defaultBombLife = 10;
	public List<TutorialStep> tutorial = new List<TutorialStep>();
	public int tutorialRandomSeed;
	public List<BoosterCount> freeBoosters = new List<BoosterCount>();
	/// <summary>
	/// Position of the visible grid inside rows and cells; GetCellConfig and Check both add these.
	/// </summary>
	public int offsetX;
	public int offsetY;
	public List<Row> rows = new List<Row>();
	public List<Gate> gate = new List<Gate>();

	public int MaxSize
	{
		get { return Mathf.Max(numberOfRows, numberOfColumns); }
	}

	public void Check()
	{
		CheckAndFix();
		numberOfRows = Mathf.Max(1, numberOfRows);
		numberOfColumns = Mathf.Max(1, numberOfColumns);
		// Colours stay in 1..6, the same range the editor field clamps to.
		numberOfColours = Mathf.Clamp(numberOfColours, 1, 6);
		rows = rows ?? new List<Row>();
		// Adds rows until offsetY + numberOfRows exist, so offsetY 2 with 9 rows needs 11. Extra
		// rows are kept and never trimmed.
		while (rows.Count < offsetY + numberOfRows)
		{
			rows.Add(new Row(rows.Count, 0));
		}
		foreach (Row row in rows)
		{
			row.cells = row.cells ?? new List<CellConfig>();
			// Every row, extra ones included, is padded with default cells up to offsetX +
			// numberOfColumns. Rows added just above start with null cells and get filled here.
			while (row.cells.Count < offsetX + numberOfColumns)
			{
				row.cells.Add(LevelConfigBoard.GetDefaultCell());
			}
		}
	}

	public CellConfig GetCellConfig(int column, int row)
	{
		// Shifts grid coordinates into stored data, so column -1 with offsetX 2 reads stored
		// column 1. Anything outside the stored rows and cells returns null instead of throwing.
		row += offsetY;
		column += offsetX;
		if (row < 0 || column < 0 || row >= rows.Count || column >= rows[row].cells.Count)
		{
			return null;
		}
		return rows[row].cells[column];
	}

	int CountCells(Predicate<CellConfig> fit)
	{
		int count = 0;
		for (int i = 0; i < numberOfRows; i++)
		{
			for (int j = 0; j < numberOfColumns; j++)
			{
				var cell = GetCellConfig(j, i);
				// Cells that are not available are skipped even if their kind or item matches.
				if (cell != null && cell.isAvalable && fit(cell))
				{
					count++;
				}
			}
		}
		return count;
	}

	public int GetTotalNoOfJellies()
	{
		return CountCells(c => c.cellKind == CellKind.Jelly1 || c.cellKind == CellKind.Jelly2 || c.cellKind == CellKind.Jelly3 || c.cellKind == CellKind.Jelly4);
	}

	public int GetTotalNoOfMovingJellies()
	{
		return CountCells(c => c.cellKind == CellKind.MovingJelly);
	}

	public int GetTotalNoOfChocolate()
	{
		return CountCells(c => c.startItem == ItemKind.Chocolate);
	}

	public int GetTotalNoOfCakes()
	{
		return CountCells(c => c.startItem == ItemKind.Cake);
	}

	public int GetTotalNoOfCreme()
	{
		// Counts every ItemKind whose value lies between Creme1 and Creme4 inclusive.
		return CountCells(c => c.startItem >= ItemKind.Creme1 && c.startItem <= ItemKind.Creme4);
	}

	public int GetTotalNoOfChangelings()
	{
		return CountCells(c => c.startItem == ItemKind.NormalWithChangeling);
	}

	public override int GetNeededScoreFor(int stars)
	{
		// Integer arithmetic: with TargetScore 1000, 1 star needs 1000, 2 stars 1500 and 3 stars
		// 2000, while 0 gives 500.
		return TargetScore * (stars + 1) / 2;
	}

	public override string GetLostTargetText(LostCondition lostCondition)
	{
		return Localization.Get(lostCondition.ToString());
	}

	public override string GetShortTargetText()
	{
		// Score levels use GetTargetText; every other win condition uses the localized "Win" +
		// condition key.
		return WinCondition == WinCondition.Scores ? GetTargetText() : Localization.Get("Win" + WinCondition);
	}

	public override string GetFullTargetText()
	{
		var text = new StringBuilder(GetShortTargetText());
		foreach (var item in TargetCandies)
		{
			// One line for each target: the count, then the localized colour and a space unless
			// the colour is Random, then the localized item name.
			text.AppendFormat("\n{0} {1}{2}", item.Count, item.Color == ColorKind.Random ? "" : Localization.Get(item.Color.ToString()) + " ", Localization.Get(item.ItemKind.ToString()));
		}
		return text.ToString();
	}

	public override string GetStructureHash()
	{
		var board = new JSONArray();
		rows.ForEach(x => board.Add(x.SerializeJson()));
		// Hashes only the board layout (size, offsets and serialized rows), so changing goals,
		// limits or texts leaves the hash the same.
		return Encryption.Sha1ToBase64(numberOfColumns + "x" + numberOfRows + "+" + offsetX + "+" + offsetY + board);
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("IndexTotal", (long)IndexTotal);
		result.Add("Campaign", Campaign.ToString());
		result.Add("Index", (long)Index);
		AddString(result, "author", author);
		AddString(result, "authorEmail", authorEmail);
		AddString(result, "id", id);
		AddString(result, "description", description);
		AddString(result, "IntroScene", IntroScene);
		result.Add("WinCondition", WinCondition.ToString());
		result.Add("TargetScore", (long)TargetScore);
		result.Add("MoveLimit", (long)MoveLimit);
		result.Add("TimeLimit", (long)TimeLimit);
		result.Add("version", (long)version);
		result.Add("patchVersion", (long)patchVersion);
		if (requirements != null) result.Add("requirements", requirements.SerializeJson());
		result.Add("levelDifficultyCategory", levelDifficultyCategory.ToString());
		// Floats are written as double JSON numbers, and GetFloat reads them back as float.
		result.Add("dynamicDifficultyBonus", new JSONValue((double)dynamicDifficultyBonus));
		result.Add("dynamicDifficultyFailInterval", new JSONValue((double)dynamicDifficultyFailInterval));
		result.Add("numberOfRows", (long)numberOfRows);
		result.Add("numberOfColumns", (long)numberOfColumns);
		result.Add("numberOfColours", (long)numberOfColours);
		AddList(result, "TargetCandies", TargetCandies, x => x.SerializeJson());
		AddList(result, "ItemGenerator", ItemGenerator, x => x.SerializeJson());
		AddList(result, "ChangelingWeights", ChangelingWeights, x => x.SerializeJson());
		result.Add("IsChocolateTimer", IsChocolateTimer);
		result.Add("ChocolateSpawnDelay", new JSONValue((double)ChocolateSpawnDelay));
		result.Add("ignoreComboOnMove", ignoreComboOnMove);
		result.Add("addTimeForEveryMove", new JSONValue((double)addTimeForEveryMove));
		result.Add("defaultBombLife", (long)defaultBombLife);
		AddList(result, "tutorial", tutorial, x => x.SerializeJson());
		result.Add("tutorialRandomSeed", (long)tutorialRandomSeed);
		AddList(result, "freeBoosters", freeBoosters, x => x.SerializeJson());
		result.Add("offsetX", (long)offsetX);
		result.Add("offsetY", (long)offsetY);
		AddList(result, "rows", rows, x => x.SerializeJson());
		AddList(result, "gate", gate, x => x.SerializeJson());
		return result;
	}

	static void AddString(JsonObject result, string key, string value)
	{
		// Null or empty strings are left out instead of being written as empty values; non-ASCII
		// characters are encoded, and DeserializeJson decodes them.
		if (!string.IsNullOrEmpty(value)) result.Add(key, Utils.EncodeNonAsciiCharacters(value));
	}

	static void AddList<T>(JsonObject result, string key, List<T> list, Func<T, JsonObject> serialize)
	{
		var array = new JSONArray();
		// The list must not be null; GetList always returns a list, so deserialized levels meet
		// this.
		list.ForEach(x => array.Add(serialize(x)));
		result.Add(key, array);
	}

	public static LevelConfig Deserialize(string s, GameObject go)
	{
		return DeserializeJson(JsonObject.Parse(s), go);
	}

	public static LevelConfig DeserializeJson(JsonObject source, GameObject go)
	{
		if (source == null) return null;

		// The level is a component on go, so it lives as long as that GameObject.
		var level = go.AddComponent<LevelConfig>();
		level.IndexTotal = GetInt(source, "IndexTotal", 0);
		level.Campaign = GetEnum(source, "Campaign", Campaign.FirstCampaign);
		level.Index = GetInt(source, "Index", 1);
		level.author = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("author"));
		level.authorEmail = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("authorEmail"));
		level.id = source.GetString("id");
		level.description = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("description"));
		level.IntroScene = source.GetString("IntroScene");
		level.WinCondition = GetEnum(source, "WinCondition", WinCondition.Scores);
		// TargetScore and MoveLimit fall back to what the new component already holds, while
		// TimeLimit falls back to 0.
		level.TargetScore = GetInt(source, "TargetScore", level.TargetScore);
		level.MoveLimit = GetInt(source, "MoveLimit", level.MoveLimit);
		level.TimeLimit = GetInt(source, "TimeLimit", 0);
		level.version = GetInt(source, "version", 0);
		level.patchVersion = GetInt(source, "patchVersion", 0);
		level.requirements = LevelRequirements.DeserializeJson(source.GetObject("requirements"));
		level.levelDifficultyCategory = GetEnum(source, "levelDifficultyCategory", LevelDifficultyCategory.None);
		level.dynamicDifficultyBonus = GetFloat(source, "dynamicDifficultyBonus");
		level.dynamicDifficultyFailInterval = GetFloat(source, "dynamicDifficultyFailInterval");
		// Grid size and colours keep the field defaults (9 by 9, 5 colours) when the keys are
		// absent.
		level.numberOfRows = GetInt(source, "numberOfRows", level.numberOfRows);
		level.numberOfColumns = GetInt(source, "numberOfColumns", level.numberOfColumns);
		level.numberOfColours = GetInt(source, "numberOfColours", level.numberOfColours);
		level.TargetCandies = GetList(source, "TargetCandies", ItemCount.DeserializeJson);
		level.ItemGenerator = GetList(source, "ItemGenerator", ItemGeneratorConfig.DeserializeJson);
		level.ChangelingWeights = GetList(source, "ChangelingWeights", CandyWeight.DeserializeJson);
		level.IsChocolateTimer = source.GetBoolean("IsChocolateTimer");
		level.ChocolateSpawnDelay = GetFloat(source, "ChocolateSpawnDelay");
		level.ignoreComboOnMove = source.GetBoolean("ignoreComboOnMove");
		level.addTimeForEveryMove = GetFloat(source, "addTimeForEveryMove");
		level.defaultBombLife = GetInt(source, "defaultBombLife", level.defaultBombLife);
		level.tutorial = GetList(source, "tutorial", TutorialStep.DeserializeJson);
		level.tutorialRandomSeed = GetInt(source, "tutorialRandomSeed", 0);
		level.freeBoosters = GetList(source, "freeBoosters", BoosterCount.DeserializeJson);
		level.offsetX = GetInt(source, "offsetX", 0);
		level.offsetY = GetInt(source, "offsetY", 0);
		level.rows = GetList(source, "rows", Row.DeserializeJson);
		level.gate = GetList(source, "gate", Gate.DeserializeJson);
		// Check runs last, so missing or short rows and out-of-range sizes from JSON still give a
		// full, clamped grid.
		level.Check();
		return level;
	}

	static int GetInt(JsonObject source, string key, int value)
	{
		// Missing keys give the fallback; present numbers are cast from long to int without a
		// range check.
		return source.ContainsKey(key) ? (int)source.GetLong(key) : value;
	}

	static float GetFloat(JsonObject source, string key)
	{
		// Missing keys read as 0, so float fields get no per-field fallback.
		return source.ContainsKey(key) ? (float)source.GetValue(key).Number : 0f;
	}

	internal static T GetEnum<T>(JsonObject source, string key, T value) where T : struct
	{
		T result;
		// Enum.TryParse is case-sensitive here and also accepts numeric strings; a missing or
		// unparsable value gives the fallback.
		return Enum.TryParse(source.GetString(key), out result) ? result : value;
	}

	static List<T> GetList<T>(JsonObject source, string key, Func<JsonObject, T> deserialize)
	{
		var list = new List<T>();
		var array = source.GetArray(key);
		if (array != null)
		{
			foreach (var value in array)
			{
				// Each element is read as an object, and the deserializer decides what a null
				// gives; ItemGeneratorConfig returns null.
				list.Add(deserialize(value.Obj));
			}
		}
		return list;
	}
}
