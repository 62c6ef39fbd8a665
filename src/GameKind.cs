/// <summary>
/// Game context kinds; Campaign is pinned at 1, so Editor is 2.
/// </summary>
public enum GameKind {
	Dev,
	Campaign = 1,
	Editor,
	RandomServerLevel,
	NotInGame
}
