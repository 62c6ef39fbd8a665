/// <summary>
/// Analytics record for spending rubies on an item, with before, change and after values for the
/// ruby balance.
/// </summary>
public class PurchaseItemStat : GameStat
{
	public string item;
	public int level;
	public int deltaAmount;
	public int finalAmount;
	public int startRubies;
	public int deltaRubies;
	public int finalRubies;

	public static void ReportPurchaseItem(string item, int level, int deltaAmount, int finalAmount, int startRubies, int deltaRubies, int finalRubies)
	{
		// The record carries no start amount for the item itself, only its change and final
		// amount.
		Report(new PurchaseItemStat { item = item, level = level, deltaAmount = deltaAmount, finalAmount = finalAmount, startRubies = startRubies, deltaRubies = deltaRubies, finalRubies = finalRubies });
	}
}
