/*
 * Level editor for LevelConfig, built on EditorGui and drawn with Unity's immediate-mode GUI. It
 * draws option fields, a brush palette, row tools and a grid of clickable cells, each labelled
 * with its settings. A click is handled by the current mode: lives cycle, teleport linking,
 * tutorial visibility, or painting with the current brush. Each edit is followed by save(). Copy
 * and paste keep a separate copy of a cell made by serializing it. Teleport linking keeps the
 * first clicked cell in teleportFrom until the next click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class LevelEditorGui : EditorGui
{
	/// <summary>
	/// Item kinds offered as candy brushes and as target kinds; kinds that have colour get one
	/// brush for each colour value.
	/// </summary>
	static readonly ItemKind[] candies = { ItemKind.Normal, ItemKind.LineHorizontal, ItemKind.LineVertical, ItemKind.Fantik, ItemKind.Bomb, ItemKind.BonusTime, ItemKind.BonusTurn, ItemKind.Harvest, ItemKind.Mega, ItemKind.Joker, ItemKind.Cake, ItemKind.Dummy, ItemKind.Chocolate, ItemKind.ChocolateGenerator, ItemKind.Creme1, ItemKind.Creme2, ItemKind.Creme3, ItemKind.Creme4, ItemKind.Negative };

	Section section = new Section();
	CellConfig copied;
	CellConfig teleportFrom;

	protected override Section currentSection
	{
		get { return section; }
	}

	LevelConfig config
	{
		// The cast throws InvalidCastException if level is not a LevelConfig.
		get { return (LevelConfig)level; }
	}

	public override int MaxNumberOfColumns
	{
		get { return config.numberOfColumns; }
	}

	protected override List<LevelEditorMode> GetAllowedEditorModes()
	{
		return new List<LevelEditorMode> { LevelEditorMode.Palette, LevelEditorMode.Options, LevelEditorMode.Shift, LevelEditorMode.Lives, LevelEditorMode.Teleport, LevelEditorMode.Tutorial };
	}

	public override LevelConfigAbstract CreateNewLevel(int numberOfColumns, int numberOfRows)
	{
		LevelConfig created = new GameObject("EditorLevel").AddComponent<LevelConfig>();
		created.numberOfColumns = numberOfColumns;
		created.numberOfRows = numberOfRows;
		created.WinCondition = WinCondition.Scores;
		// Check fills the new grid with default cells so it can be drawn at once.
		created.Check();
		return created;
	}

	protected override void DrawMainButtons()
	{
		ScreenshotEditor screenshot = Object.FindObjectOfType<ScreenshotEditor>();
		if (screenshot != null && GUILayout.Button(Localization.Get("EditorScreenshot")))
			screenshot.start = true;
	}

	protected override void DrawTutorialHeader()
	{
		GUILayout.BeginHorizontal();
		// Step names are rebuilt every frame from the current tutorial count.
		tutorialNames = new string[config.tutorial.Count];
		for (int i = 0; i < tutorialNames.Length; i++)
			tutorialNames[i] = Localization.Get("EditorTutorialStep") + " " + (i + 1);
		// Column count is at least 1 so that an empty tutorial list still gives a valid grid.
		tutorialStep = GUILayout.SelectionGrid(tutorialStep, tutorialNames, Mathf.Max(1, tutorialNames.Length));
		if (GUILayout.Button("+"))
		{
			config.tutorial.Add(new TutorialStep());
			save();
		}
		// The button is drawn before the bounds check so it always shows; the check guards a
		// selection past the list, for example when the list is empty.
		if (GUILayout.Button("-") && tutorialStep < config.tutorial.Count)
		{
			config.tutorial.RemoveAt(tutorialStep);
			// Resets to the first step so the index stays in range after removal.
			tutorialStep = 0;
			save();
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	}

	protected override void EditOptionCustom()
	{
		IntField("EditorTargetScore", ref level.TargetScore);
		IntField("EditorNumberOfColours", ref config.numberOfColours, x => Mathf.Clamp(x, 1, 6));
		// With 9 columns at most, the tutorial cell keys row*10+column stay distinct.
		IntField("EditorNumberOfColumns", ref config.numberOfColumns, x => Mathf.Clamp(x, 1, 9));
		IntField("EditorNumberOfRows", ref config.numberOfRows, x => Mathf.Clamp(x, 1, 9));
	}

	protected override void EditOptionsPostCustom()
	{
		// Compares serialized text before and after Check so that save runs only when Check
		// changed the level, for example after rows grew.
		string before = config.Serialize();
		config.Check();
		if (config.Serialize() != before)
			save();
		EditItemCount("EditorTargetCandies", config.TargetCandies);
		EditItemGenerator("EditorItemGenerator", config.ItemGenerator);
	}

	protected override bool HasColor(ItemKind kind)
	{
		return CandyHelper.HasColor(kind);
	}

	public override List<ItemKind> GetAllowedItemKindsForTarget()
	{
		return new List<ItemKind>(candies);
	}

	protected override bool FixedHeight()
	{
		return true;
	}

	protected override int GetNumberOfColumnsForRow(int i)
	{
		return config.numberOfColumns;
	}

	protected override void FillBrushes()
	{
		List<GUIContent> list = new List<GUIContent>();
		brushKinds = new List<BrushKind>();
		brushCandies = new List<ItemKind>();
		brushColors = new List<ColorKind>();
		AddBrush(list, (Texture2D)null, BrushKind.Available);
		AddBrush(list, prefabs.passable, BrushKind.Pasable);
		AddBrush(list, prefabs.notAvailable, BrushKind.Empty);
		AddBrush(list, prefabs.cagePrefab, BrushKind.Cage);
		AddBrush(list, prefabs.Collector, BrushKind.Collector);
		AddBrush(list, prefabs.GetGravity(GravityDirection.Right, false), BrushKind.Gravity);
		AddBrush(list, prefabs.generatorOn, BrushKind.GeneratorOn);
		AddBrush(list, prefabs.generatorOff, BrushKind.GeneratorOff);
		AddBrush(list, prefabs.wall, BrushKind.Wall);
		AddBrush(list, prefabs.wallHorizontal, BrushKind.HorizontalWall);
		AddBrush(list, prefabs.changeling, BrushKind.Changeling);
		AddBrush(list, prefabs.goldCandy, BrushKind.Gold);
		AddBrush(list, prefabs.inputGateEditor, BrushKind.InputGate);
		AddBrush(list, prefabs.outputGateEditor, BrushKind.OutputGate);
		AddBrush(list, (Texture2D)null, BrushKind.Default);
		AddBrush(list, (Texture2D)null, BrushKind.Copy);
		AddBrush(list, (Texture2D)null, BrushKind.Paste);
		foreach (CellKind kind in Enum.GetValues(typeof(CellKind)))
			if (kind != CellKind.Normal)
				AddBrush(list, prefabs.GetPrefab(kind), BrushKind.Jelly, (ItemKind)kind);
		foreach (ItemKind kind in candies)
			for (int color = 0; color <= (HasColor(kind) ? 6 : 0); color++)
				AddBrush(list, prefabs.GetPrefab(kind, (ColorKind)color, false), BrushKind.Candy, kind, (ColorKind)color);
		brushes = list.ToArray();
	}

	protected override void EditCells(Vector2 rectSize, int headerSize)
	{
		// Cells are 48 pixels scaled by cellScale and rounded to whole pixels.
		int cellSize = Mathf.RoundToInt(48 * cellScale);
		// Runs on every draw so rows cover the grid even just after the size was raised.
		config.Check();
		GUI.BeginGroup(new Rect(0, headerSize, rectSize.x, rectSize.y - headerSize));
		if (currentMode == LevelEditorMode.Palette)
			DrawPalette(cellSize, cellSize * 4 + 20, 4, new Vector2(rectSize.x, rectSize.y - headerSize));
		if (currentMode == LevelEditorMode.Shift)
		{
			ShiftButtons(cellSize);
			for (int i = 0; i < config.numberOfRows; i++)
			{
				// Row tools sit in the three columns right of the grid. At most one runs per row,
				// and a row with no click skips save through continue.
				if (GUI.Button(new Rect(MaxNumberOfColumns * cellSize, i * cellSize, cellSize, cellSize), Localization.Get("EditorRandomRow") + " " + i))
					RandomizeRow(i, config.numberOfColours);
				else if (GUI.Button(new Rect((MaxNumberOfColumns + 1) * cellSize, i * cellSize, cellSize, cellSize), Localization.Get("EditorClearRow") + " " + i))
					ClearRow(i);
				else if (GUI.Button(new Rect((MaxNumberOfColumns + 2) * cellSize, i * cellSize, cellSize, cellSize), Localization.Get("EditorDefaultRow") + " " + i))
					SetDefaultRow(i);
				else
					continue;
				save();
			}
		}
		for (int row = 0; row < config.numberOfRows; row++)
			for (int column = 0; column < GetNumberOfColumnsForRow(row); column++)
			{
				CellConfig cell = GetCell(column, row);
				Rect rect = new Rect(column * cellSize, row * cellSize, cellSize, cellSize);
				GUI.Label(rect, CellText(cell, column, row));
				// An invisible button over the label catches the click.
				if (GUI.Button(rect, column + "," + row, GUIStyle.none))
				{
					Click(cell, column, row);
					save();
				}
			}
		GUI.EndGroup();
	}

	string CellText(CellConfig c, int column, int row)
	{
		List<string> parts = new List<string>();
		if (!c.isAvalable)
			parts.Add(c.isPassable ? "Pasable" : "Empty");
		else
			parts.Add(HasColor(c.startItem) && c.startColor != ColorKind.Random ? c.startItem + "/" + c.startColor : c.startItem.ToString());
		if (c.cellKind != CellKind.Normal)
			parts.Add(c.cellKind.ToString());
		if (c.cage)
			parts.Add("Cage");
		if (c.lives > 0)
			parts.Add("Lives" + c.lives);
		if (c.collector)
			parts.Add("Collector");
		if (c.gravity != GravityDirection.Down)
			parts.Add("Gravity" + c.gravity);
		if (c.generator != GeneratorState.Default)
			parts.Add(c.generator.ToString());
		if (c.wall)
			parts.Add("Wall");
		if (c.wallHorizontal)
			parts.Add("HorizontalWall");
		if (c.teleport)
			parts.Add("Teleport" + c.teleportColumn + "," + c.teleportRow);
		if (c == teleportFrom)
			parts.Add("TeleportFrom");
		foreach (Gate g in currentSection.gate)
			if (g.column == column && g.row == row)
				parts.Add(g.input ? "InputGate" : "OutputGate");
		if (currentMode == LevelEditorMode.Tutorial && tutorialStep < config.tutorial.Count)
		{
			// Tutorial cells are keyed as row*10+column, so column 3 of row 2 is 23.
			if (config.tutorial[tutorialStep].visibleCells.Contains(row * 10 + column))
				parts.Add("Visible");
			if (config.tutorial[tutorialStep].movableCells.Contains(row * 10 + column))
				parts.Add("Movable");
		}
		return string.Join(" ", parts);
	}

	void Click(CellConfig c, int column, int row)
	{
		if (currentMode == LevelEditorMode.Lives)
			c.lives = (c.lives + 1) % 10;
		else if (currentMode == LevelEditorMode.Teleport)
		{
			if (teleportFrom != null)
			{
				// On the second click, a different cell becomes the teleport target. Clicking the
				// source itself turns teleport off, although its own coordinates are still stored.
				teleportFrom.teleport = teleportFrom != c;
				teleportFrom.teleportColumn = column;
				teleportFrom.teleportRow = row;
			}
			// Alternates between picking a source and picking a target.
			teleportFrom = teleportFrom == null ? c : null;
		}
		else if (currentMode == LevelEditorMode.Tutorial && tutorialStep < config.tutorial.Count)
		{
			TutorialStep step = config.tutorial[tutorialStep];
			int key = row * 10 + column;
			// Each click moves the cell on: hidden, then visible, then visible and movable, then
			// hidden again.
			if (!step.visibleCells.Contains(key))
				step.visibleCells.Add(key);
			else if (!step.movableCells.Contains(key))
				step.movableCells.Add(key);
			else
			{
				step.visibleCells.Remove(key);
				step.movableCells.Remove(key);
			}
		}
		else if (currentMode == LevelEditorMode.Palette)
			Paint(c, column, row);
	}

	void Paint(CellConfig c, int column, int row)
	{
		switch (currentBrush)
		{
			case BrushKind.Available:
				c.isAvalable = true;
				c.isPassable = false;
				break;
			case BrushKind.Pasable:
			case BrushKind.Empty:
				c.Clear();
				c.isAvalable = false;
				// Pasable and Empty both clear the cell and make it unavailable; they differ only
				// in isPassable.
				c.isPassable = currentBrush == BrushKind.Pasable;
				break;
			case BrushKind.Cage:
				c.cage = !c.cage;
				break;
			case BrushKind.Jelly:
				c.cellKind = (CellKind)currentBrushCandy;
				break;
			case BrushKind.Candy:
				// CheckItem decides whether this item may go at this column and row; if it
				// refuses, the cell stays unchanged.
				if (CheckItem(column, row, currentBrushCandy))
				{
					c.startItem = currentBrushCandy;
					c.startColor = currentBrushColor;
				}
				break;
			case BrushKind.Changeling:
				c.startItem = ItemKind.NormalWithChangeling;
				break;
			case BrushKind.Gold:
				c.startItem = ItemKind.Gold;
				break;
			case BrushKind.Collector:
				c.collector = !c.collector;
				break;
			case BrushKind.Gravity:
				// Steps through GravityDirection values 0 to 3 and wraps.
				c.gravity = (GravityDirection)(((int)c.gravity + 1) % 4);
				break;
			case BrushKind.GeneratorOn:
				// Each generator brush switches its own forced state against Default and replaces
				// the other forced state.
				c.generator = c.generator == GeneratorState.ForceEnabled ? GeneratorState.Default : GeneratorState.ForceEnabled;
				break;
			case BrushKind.GeneratorOff:
				c.generator = c.generator == GeneratorState.ForceDisabled ? GeneratorState.Default : GeneratorState.ForceDisabled;
				break;
			case BrushKind.Wall:
				c.wall = !c.wall;
				break;
			case BrushKind.HorizontalWall:
				c.wallHorizontal = !c.wallHorizontal;
				break;
			case BrushKind.Default:
				c.Clear();
				break;
			case BrushKind.Copy:
				// Goes through JSON to store a separate copy that later edits to the cell do not
				// change.
				copied = CellConfig.DeserializeJson(c.SerializeJson());
				break;
			case BrushKind.Paste:
				if (copied != null)
					currentSection.rows[row + currentSection.offsetY].cells[column + currentSection.offsetX] = CellConfig.DeserializeJson(copied.SerializeJson());
				break;
			case BrushKind.InputGate:
			case BrushKind.OutputGate:
				bool input = currentBrush == BrushKind.InputGate;
				// A gate of this direction already on the cell is removed; otherwise a new one is
				// added, input gates on side Up and output gates on side Down.
				if (currentSection.gate.RemoveAll(g => g.column == column && g.row == row && g.input == input) == 0)
					currentSection.gate.Add(new Gate { column = column, row = row, input = input, side = input ? GateSide.Up : GateSide.Down });
				break;
		}
	}
}
