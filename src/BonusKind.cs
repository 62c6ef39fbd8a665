/// <summary>
/// Bonus identifiers with fixed explicit values from 0 to 9.
/// </summary>
public enum BonusKind {
	VipBonusRubies = 0,
	ChainedBonus = 1,
	RegistrationBonus = 2,
	Event10 = 3,
	Event20 = 4,
	Event40 = 5,
	TestEvent1 = 6,
	TestEvent2 = 7,
	TestEvent3 = 8,
	TestEvent4 = 9,
}
