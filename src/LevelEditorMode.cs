/// <summary>
/// Level editor tool modes, in declaration order from Palette to Test.
/// </summary>
public enum LevelEditorMode {
	Palette,
	Options,
	Special,
	Teleport,
	Tutorial,
	Lives,
	Shift,
	Gates,
	Checkpoint,
	Test
}
