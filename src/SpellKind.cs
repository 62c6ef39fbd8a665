/// <summary>
/// Spell kinds grouped by numeric range. The 100s are in-game boosters, the 200s are materials and
/// the 300s are further effects. None is 0, and NONE is an alias for it.
/// </summary>
public enum SpellKind {
	None = 0,

	TimeFreeze = 100,
	Shuffle = 101,
	Joker = 102,
	Mega = 103,
	Killer = 104,
	AddMoves = 105,
	AddTime = 106,
	BestHint = 107, //Not introduced yet

	Wood = 201,
	Stone = 202,
	Iron = 203,
	Coal = 204,

	AddMovesN = 300,
	TimeFreezeN = 301,
	CardsRefresh = 302,
	CardsAllin = 303,
	CardsNextFree = 304,
	SometimesHappens = 305,
	KillLine = 306,
	KillLineHorizontal = 307,
	KillLineVertical = 308,
	KillColor = 309,
	BombSpawner = 310,
	MegaCandySpawner = 311,
	NONE = None,
}
