/*
 * Payment service that sends purchases through Unibiller. ParseParams hooks the purchase events
 * and initialises the library. Init runs the base setup, starts accepting server income and
 * authenticates. A completed purchase is mapped back to a PurchaseKind from its item id and
 * reported to Payments with the expected new ruby total; a cancelled purchase shows a warning
 * popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UnibillPurchaseService : StandalonePaymentService
{
	public override void ParseParams(string userid = "")
	{
		// Removing each handler before adding it stops repeated calls from subscribing it twice.
		Unibiller.onPurchaseCompleteEvent -= OnPurchaseComplete;
		Unibiller.onPurchaseCompleteEvent += OnPurchaseComplete;
		Unibiller.onPurchaseCancelled -= OnPurchaseCancelled;
		Unibiller.onPurchaseCancelled += OnPurchaseCancelled;
		Unibiller.Initialise();
	}

	public override void Init(string userid)
	{
		base.Init(userid);
		StartCoroutine(AcceptServerIncome());
		Auth(userid);
	}

	public override void Auth(string userID)
	{
		StartCoroutine(RequestAuthCoroutine(GetAuthRequest()));
	}

	public override void Purchase(PurchaseKind type)
	{
		Unibiller.initiatePurchase(type.ToString());
	}

	private static void OnPurchaseComplete(PurchaseEvent purchase)
	{
		PurchasableItem item = purchase.PurchasedItem;
		// Item ids must match PurchaseKind names, since Purchase sends the name and Enum.Parse
		// throws on an unknown id.
		PurchaseKind kind = (PurchaseKind)Enum.Parse(typeof(PurchaseKind), item.Id);
		int value = Payments.GetItemValue(kind);
		// The total passed is the current balance plus the item's value: 100 rubies held and a
		// 50-ruby pack gives 150.
		Payments.PurchaseMade(kind, Wealth.Get(WealthType.RUBIES) + value, value, purchase.Receipt, item.isoCurrencySymbol, item.priceInLocalCurrency.ToString());
	}

	private static void OnPurchaseCancelled(PurchasableItem item)
	{
		SmallItemPopup.ShowPopup(Icons.Warning, Localization.Get("PurchaseCancelled"), null);
	}

	public override string GetItemPriceLocalized(PurchaseKind kind)
	{
		string price = Unibiller.GetPurchasableItemById(kind.ToString()).localizedPriceString;
		// When the store gives no localized price, the configured price is shown with two decimals
		// followed by the currency symbol.
		return string.IsNullOrEmpty(price) ? Payments.GetItemPriceFloat(kind).ToString("0.00") + " " + GetCurrencySymbol() : price;
	}

	public override void OnFirstRun()
	{
		// On the first run the player starts with full lives and the configured starting rubies.
		Wealth.Set(WealthType.LIVES, The.rubySetup.MaxLives);
		Wealth.Set(WealthType.RUBIES, The.rubySetup.StartingRubies());
	}

	public override void SyncFriends(string syncData)
	{
	}

	public override void InviteFriends(List<FriendInfo> friendList)
	{
		Debug.Log("Inviting friends:" + GetPartnerName());
	}

	public override string GetPartnerName()
	{
		return "ANDROID";
	}

	public override void OverwriteUserId(string userid)
	{
	}

	public override Language GetDefaultLanguage()
	{
		return The.config.defaultLanguage;
	}
}
