// Stand-in for Unibill (Unibiller, PurchasableItem, PurchaseEvent): no store is reachable, so no price is known and every purchase is answered cancelled; a test may set Unibiller.answerPaid.
using System;
using UnityEngine;

public class PurchasableItem
{
	public string Id;
	public string localizedPriceString = string.Empty;
	public string isoCurrencySymbol = string.Empty;
	public decimal priceInLocalCurrency;
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem;
	public string Receipt;
}

public static class Unibiller
{
	// Read by the stand-in only; set by tests to make it answer paid.
	public static bool answerPaid;
	static int transactions;

	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseCancelled;

	public static void Initialise()
	{
		Debug.Log("Unibill: initialised without a store connection");
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		return new PurchasableItem { Id = id };
	}

	public static void initiatePurchase(string id, string developerPayload = "")
	{
		PurchasableItem item = GetPurchasableItemById(id);
		Debug.Log("Unibill: purchase of " + id + (answerPaid ? " paid" : " cancelled"));
		if (!answerPaid)
		{
			if (onPurchaseCancelled != null)
				onPurchaseCancelled(item);
		}
		else if (onPurchaseCompleteEvent != null)
			onPurchaseCompleteEvent(new PurchaseEvent { PurchasedItem = item, Receipt = "stand-in-receipt-" + ++transactions });
	}
}
