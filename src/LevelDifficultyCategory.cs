/// <summary>
/// Level difficulty categories used for arranging levels, with None as 0.
/// </summary>
public enum LevelDifficultyCategory {
	None = 0,
    Tutorial,
    Easy,
    Normal,
    Blocker,
    NewMechanics
}
