/// <summary>
/// Level progress states from Unknown 0 through Timeout 4, with fixed codes.
/// </summary>
public enum LevelStatus {
	Unknown = 0,
	Locked = 1,
	Unlocked = 2,
	Completed = 3,
	Timeout = 4
}
