/*
 * Describes one tutorial step: its kind, an optional spell, and which board cells are shown and
 * which can be moved. It converts to and from JSON. The cell lists survive a round trip, and
 * spellTutorial is written only when it isn't None.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

// Cells are given as row * 10 + column; an empty list means every cell.
[Serializable]
public class TutorialStep
{
	public TutorialKind tutorialKind;
	public SpellKind spellTutorial;
	public List<int> visibleCells = new List<int>();
	public List<int> movableCells = new List<int>();

	public bool IsCellVisible(int row, int column)
	{
		// Row 2, column 3 is stored as 23, so columns must stay below 10 for the codes to be
		// unique.
		return visibleCells.Count == 0 || visibleCells.Contains(row * 10 + column);
	}

	public bool CanMoveCell(int row, int column)
	{
		return movableCells.Count == 0 || movableCells.Contains(row * 10 + column);
	}

	public static TutorialStep DeserializeJson(JsonObject source)
	{
		if (source == null) return null;

		var result = new TutorialStep();
		result.tutorialKind = LevelConfig.GetEnum(source, "tutorialKind", TutorialKind.Move);
		result.spellTutorial = LevelConfig.GetEnum(source, "spellTutorial", SpellKind.None);
		result.visibleCells = GetCells(source.GetArray("visibleCells"));
		result.movableCells = GetCells(source.GetArray("movableCells"));
		return result;
	}

	static List<int> GetCells(JSONArray array)
	{
		var cells = new List<int>();
		if (array != null)
		{
			foreach (var value in array)
			{
				// Each value is read as a long and narrowed to int.
				cells.Add((int)value.Long);
			}
		}
		return cells;
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("tutorialKind", tutorialKind.ToString());
		// Left out when None; DeserializeJson passes None as the default for this key.
		if (spellTutorial != SpellKind.None) result.Add("spellTutorial", spellTutorial.ToString());
		var visible = new JSONArray();
		// Empty lists are still written, and they read back as the every-cell case.
		visibleCells.ForEach(x => visible.Add(x));
		result.Add("visibleCells", visible);
		var movable = new JSONArray();
		movableCells.ForEach(x => movable.Add(x));
		result.Add("movableCells", movable);
		return result;
	}
}
