/*
 * Presents the level open in the editor as a section; it stores nothing itself, so every property
 * reads and writes the current LevelConfig and all Section instances share that state.
 */
using System.Collections.Generic;
using UnityEngine;

public class Section {
	private static LevelConfig level {
		// The as-cast yields null when the editor's level is not a LevelConfig.
		get {return The.editorGui.level as LevelConfig;}
	}

	public int offsetX {
		get {return level.offsetX;}
		set {level.offsetX = value;}
	}

	public int offsetY {
		get {return level.offsetY;}
		set {level.offsetY = value;}
	}

	public int numberOfColumns {
		get {return level.numberOfColumns;}
		set {level.numberOfColumns = value;}
	}

	public int numberOfRows {
		get {return level.numberOfRows;}
		set {level.numberOfRows = value;}
	}
	public List<Row> rows {
		get {return level.rows;}
	}

	public List<Gate> gate {
		get {return level.gate;}
	}
}
