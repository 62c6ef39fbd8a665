/// <summary>
/// Monster ranks numbered from 100 upward; None is 0.
/// </summary>
public enum MonsterKind {
	None = 0,
	Apprentice = 100,
	Journeyman,
	Artisan,
	GrandMaster = 103,
}
