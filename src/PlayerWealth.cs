using System;

/// <summary>
/// Player wealth per WealthType: read and set amounts, check and grant enchants, consume amounts
/// with a transaction type, track the last heart increase, and add amounts locally at a given time.
/// </summary>
public interface PlayerWealth {
	int Get(WealthType resourceType);
	void Set(WealthType resourceType, int amount);
	bool HasEnchant(WealthType itemType);
	void GiveEnchant(WealthType itemType);
	bool Consume(WealthType resourceType, int value, TransactionType type);
	DateTime LastHeartIncrease { get; set; }
	void AddLocally(WealthType key, int amount, TransactionType txType, DateTime when);
}
