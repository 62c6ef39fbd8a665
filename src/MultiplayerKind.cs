/// <summary>
/// Multiplayer modes, including skirmish, deathmatch, co-op and the duel variants.
/// </summary>
public enum MultiplayerKind {
	None,
	Skirmish,
	Deathmatch,
	Cooperative,
	QuickPlay,
	DuelHuman,
	DuelNature,
}
