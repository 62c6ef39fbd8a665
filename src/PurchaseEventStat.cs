/// <summary>
/// Purchase analytics record: product, order, price, the highest level index reached, and the
/// amount before, the change and the amount after.
/// </summary>
public class PurchaseEventStat : GameStat
{
	public string productId;
	public string orderId;
	public string localizedPrice;
	public int maxLevelIndex;
	public int startAmount;
	public int deltaAmount;
	public int finalAmount;
	public string isoCurrencySymbol;
	public string priceInLocalCurrency;

	public static void PurchaseStat(string productId, string orderId, string localizedPrice, int maxLevelIndex, int startAmount, int deltaAmount, int finalAmount, string isoCurrencySymbol, string priceInLocalCurrency)
	{
		// Unlike PurchaseItemStat.ReportPurchaseItem, this passes true as the second argument to
		// Report.
		Report(new PurchaseEventStat { productId = productId, orderId = orderId, localizedPrice = localizedPrice, maxLevelIndex = maxLevelIndex, startAmount = startAmount, deltaAmount = deltaAmount, finalAmount = finalAmount, isoCurrencySymbol = isoCurrencySymbol, priceInLocalCurrency = priceInLocalCurrency }, true);
	}
}
