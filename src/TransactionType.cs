/// <summary>
/// Names the kinds of transaction: income, spending, purchases, conversions and cheats.
/// </summary>
public enum TransactionType
{
	BonusIncome,
	SpendLife,
	PurchaseRubies,
	LifeIncomeByTimer,
	LifeGift,
	ConvertRubiesToKeys,
	ConvertRubiesToLives,
	BuyArtifact,
	BuyBooster,
	Cheats,
	ConvertRubiesToGold,
	ConvertRubiesToStars,
}
