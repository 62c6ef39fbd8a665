using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps at most one special-sale offer in static state, with its end time in Unix milliseconds.
/// Trigger checks the active sale events for a zone, picks an offer by weighted chance and shows
/// the popup. ActiveOffer drops an expired offer on read, so every check goes through it. Buying
/// the offer's target product clears it, and Changed tells the sales button to refresh.
/// </summary>
public static class SpecialSaleManager
{
	/// <summary>
	/// One day in milliseconds, the longest an offer lasts.
	/// </summary>
	private const long OfferMillis = 24 * 60 * 60 * 1000L;

	private static OfferData offer;
	private static long offerEnds;

	public static OfferData ActiveOffer()
	{
		if (offer != null && Utils.UnixTimeMillis() >= offerEnds)
		{
			offer = null;
		}
		return offer;
	}

	public static float SyncSpecialOfferDuration()
	{
		return ActiveOffer() == null ? 0 : (offerEnds - Utils.UnixTimeMillis()) / 1000f;
	}

	public static void Trigger(SpecialSaleZone zone)
	{
		if (ActiveOffer() != null)
		{
			return;
		}
		foreach (SaleEvent sale in Integration.specialEvents.OfType<SaleEvent>())
		{
			// Each trigger for this zone rolls its percent chance in turn until one wins, and the
			// sale must also be active and have offers.
			if (!sale.Active() || sale.offers.Count == 0 || !sale.triggers.Exists(t => t.zone == zone && Random.Range(0, 100) < t.chance))
			{
				continue;
			}
			int roll = Random.Range(0, sale.offers.Sum(o => o.chance));
			// This is a weighted pick. With chances 10, 30 and 60 and a roll of 35, the running
			// value goes to 25 and then -5, so the second offer wins. If all chances are zero,
			// nothing drops below zero and the first offer is used.
			offer = sale.offers.Find(o => (roll -= o.chance) < 0) ?? sale.offers[0];
			offerEnds = Utils.UnixTimeMillis() + OfferMillis;
			// The offer never outlasts the sale it came from.
			if (sale.startTo > 0 && sale.startTo < offerEnds)
			{
				offerEnds = sale.startTo;
			}
			Changed();
			ShowOfferPopup();
			return;
		}
	}

	public static void ShowOfferPopup()
	{
		if (ActiveOffer() != null)
		{
			GuiBase.ShowPopup(PopupKind.BuyScreenNew);
		}
	}

	public static bool OnPurchaseGiveRewards(PurchaseKind type)
	{
		OfferData active = ActiveOffer();
		if (active == null || active.targetProductId != type || active.rewards.Count == 0)
		{
			return false;
		}
		foreach (Reward reward in active.rewards)
		{
			reward.Process();
		}
		return true;
	}

	public static void OnPurchaseMade(PurchaseKind type)
	{
		if (ActiveOffer() != null && offer.targetProductId == type)
		{
			offer = null;
			Changed();
		}
	}

	private static void Changed()
	{
		if (SpecialSalesButton.onChangedState != null)
		{
			SpecialSalesButton.onChangedState();
		}
	}
}
