/*
 * Ruby shop popup. It lists the ruby packs the payment service offers, one row per pack cloned
 * from a hidden template, and each row starts a purchase of its own pack. ShowPopup only logs a
 * warning when the popup or the payment service is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuyScreenNew : IngamePopup
{
	public UILabel RubiesLabel;
	public UILabel PackTemplate;

	private List<GameObject> packs = new List<GameObject>();

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(BuyScreenNew));
	}

	public static void ShowPopup()
	{
		ShowPopup(null);
	}

	public static void ShowPopup(Action onCompleted)
	{
		if (!PopupExists() || !Payments.PaymentServiceExists())
		{
			Debug.LogWarning("No shop popup or payment service found");
			return;
		}
		BuyScreenNew popup = PrefabLibrary.GetPreloadedPopup(typeof(BuyScreenNew)) as BuyScreenNew;
		popup.onClose = onCompleted;
		popup.Init();
		popup.StartAnimation();
	}

	private void Init()
	{
		foreach (GameObject pack in packs)
		{
			Destroy(pack);
		}
		packs.Clear();
		NGUITools.SetActiveSelf(PackTemplate.gameObject, false);
		OfferData offer = SpecialSaleManager.ActiveOffer();
		foreach (PurchaseKind kind in The.paymentService.ListAvailableForSellRubiesPacks())
		{
			// A per-iteration copy for the click delegate to capture.
			PurchaseKind pack = kind;
			// If an active offer has this pack as its origin, the row shows the target product's
			// price while the click still buys the original pack.
			PurchaseKind charged = offer != null && offer.originProductId == kind ? offer.targetProductId : kind;
			GameObject row = NGUITools.AddChild(PackTemplate.transform.parent.gameObject, PackTemplate.gameObject);
			row.name = kind.ToString();
			row.GetComponent<UILabel>().text = Payments.GetItemValue(kind) + " [ruby]  " + Payments.GetItemPriceLocalized(charged);
			UIEventListener.Get(row).onClick = delegate { Payments.Purchase(pack); };
			NGUITools.SetActiveSelf(row, true);
			packs.Add(row);
		}
	}

	protected override void ManualUpdate()
	{
		if (RubiesLabel != null)
		{
			RubiesLabel.text = Wealth.Get(WealthType.RUBIES) + " [ruby]";
		}
	}
}
