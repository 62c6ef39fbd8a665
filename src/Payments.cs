/*
 * Static facade over The.paymentService and the current partner's price config. Purchase redirects
 * a product to the target of an active custom price or special offer before asking the service to
 * buy it. With GlobalSetup.fakePurchases, Purchase calls PurchaseMade directly instead.
 * PurchaseMade grants the reward for each kind, records stats and then notifies
 * SpecialSaleManager. The getters fall back to 0, 1 or empty text when the product or the service
 * is missing. Only some methods guard against a missing service; Purchase, InitPaymentService and
 * PurchaseMade's stats calls use The.paymentService directly.
 */
using System;
using System.Collections.Generic;
using Application = UnityEngine.Application;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class Payments
{
	public static void CreatePaymentService(UnityEngine.GameObject holder)
	{
        The.paymentService = PaymentSystemFactory.CreatePaymentService(holder, string.Empty, false);
        // This test uses the service type's bool conversion, not a plain null test. When it fails,
        // ParseParams is skipped and The.paymentService keeps what the factory returned.
        if (!The.paymentService)
        {
            return;
        }

        The.paymentService.ParseParams(string.Empty);
	}

    public static void InitPaymentService()
    {
        try
        {
            // Exceptions from Init are logged and swallowed, so the caller continues even if the
            // service failed to start.
            The.paymentService.Init(string.Empty);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
	}

    public static void PurchaseMade(PurchaseKind type, int balance, int amountAdded, string receipt = "",
                                    string isoCurrencySymbol = "", string priceInLocalCurrency = "")
    {
        // This may be null; every stats call below then reports 0 as the level index.
        CampaignLevelIndex levelAndCampaign = ProgressLogic.GetMaxUnlockedLevelAndCampaign();

        switch (type)
        {
            // Both premium kinds also set the noads pref. They differ only in which enchant is
            // given.
            case PurchaseKind.premium_account:
            case PurchaseKind.premium_account_subscription:
                Prefs.SetInt(PrefsKind.noads, 1);
                Prefs.Save();
                Wealth.GiveEnchant((type == PurchaseKind.premium_account) ? WealthType.PREMIUM_ACCOUNT : WealthType.PREMIUM_SUBSCRIPTION);
                Wealth.SaveCurrentState();
                if (Auth.loginData != null)
                {
                    // The premium bonuses are appended to the login data before the gifts popup is
                    // shown, so the popup can include them.
                    Auth.loginData.bonuses.AddRange(Bonuses.ProcessAndGetPremiumBonuses());
                }
                else
                {
                    Debug.LogError("Auth.loginData is null!");
                }

                Integration.ShowGiftsAndBonusesPopup();
                // Saved a second time after the bonuses and popup step, in addition to the save
                // right after the enchant.
                Wealth.SaveCurrentState();

                PurchaseEventStat.PurchaseStat(type.ToString(), receipt, The.paymentService.GetItemPriceLocalized(type),
                    levelAndCampaign != null ? levelAndCampaign.GetTotalIndex() : 0,
                    0,
                    amountAdded,
                    1,
                    isoCurrencySymbol, priceInLocalCurrency);
                GuiBase.UpdateAllResourceListeners();
                break;
            case PurchaseKind.no_ads:
                Prefs.SetInt(PrefsKind.noads, 1);
                Prefs.Save();
                Wealth.GiveEnchant(WealthType.NO_ADS);
                Wealth.SaveCurrentState();

                PurchaseEventStat.PurchaseStat(type.ToString(), receipt, The.paymentService.GetItemPriceLocalized(type),
                    levelAndCampaign != null ? levelAndCampaign.GetTotalIndex() : 0,
                    0, amountAdded, 0, isoCurrencySymbol, priceInLocalCurrency);
                break;
			case PurchaseKind.purchase_24h_unlimitedlives_playstore:
			{
				// The unlimited-lives enchant lasts 24 hours from the purchase.
				Wealth.GiveEnchant(WealthType.UNLIMITED_LIVES, new TimeSpan(24, 0, 0));
				Wealth.SaveCurrentState();

				PurchaseEventStat.PurchaseStat(type.ToString(), receipt, The.paymentService.GetItemPriceLocalized(type),
					levelAndCampaign != null ? levelAndCampaign.GetTotalIndex() : 0,
					0, amountAdded, 0, isoCurrencySymbol, priceInLocalCurrency);
				break;
			}
            default:
                // Products configured to grant no-ads get it here in addition to any rubies below.
                if (GlobalSetup.GiveNoAds(type))
                {
                    Prefs.SetInt(PrefsKind.noads, 1);
                    Prefs.Save();
                    Wealth.GiveEnchant(WealthType.NO_ADS);
                    Debug.Log("Give No_ADS account");
                }

                // Rubies are credited only when SpecialSaleManager reports that it gave no rewards
                // of its own for this purchase.
                if (SpecialSaleManager.OnPurchaseGiveRewards(type) == false)
                {
                    // For example, amountAdded 100 with a multiplier artifact at Level 2 credits
                    // 200 rubies. The stats then report the balance minus 200 as the before value
                    // and the new balance as the after value.
                    amountAdded = ApplyRubyMultiplier(amountAdded);
                    Wealth.Add(WealthType.RUBIES, amountAdded, TransactionType.PurchaseRubies);
                    Wealth.SaveCurrentState();
                    PurchaseEventStat.PurchaseStat(type.ToString(), receipt, The.paymentService.GetItemPriceLocalized(type),
                     levelAndCampaign != null ? levelAndCampaign.GetTotalIndex() : 0,
                     Wealth.Get(WealthType.RUBIES) - amountAdded,
                     amountAdded,
                     Wealth.Get(WealthType.RUBIES), isoCurrencySymbol, priceInLocalCurrency);
                }
                break;
        }

        // This runs for every purchase kind after the rewards are applied.
        SpecialSaleManager.OnPurchaseMade(type);
    }

	/// <summary>
	/// The amount is returned unchanged when progress, its artifacts or the RubyMultiplier artifact
	/// is missing. Otherwise it is multiplied by the artifact level.
	/// </summary>
	public static int ApplyRubyMultiplier(int amount)
	{
		if (The.progress == null)
		{
			Debug.Log("No progress!!!");
			return amount;
		}

		if (The.progress.Artifacts == null)
		{
			Debug.Log("No artifacts in progress!!!");
			return amount;
		}

        if (!ProgressLogic.HasArtifact(ArtifactKind.RubyMultiplier))
	    {
	        return amount;
	    }

	    Artifact artifact = ProgressLogic.GetArtifact(ArtifactKind.RubyMultiplier);
		if (artifact == null)
        {
            Debug.Log("Artifact is null !");
            return amount;
        }

		// The cast applies to Level alone, before the multiplication. For example, Level 3 and
		// amount 50 give 150.
		return (int) artifact.Level*amount;
	}

    public static float GetItemPriceFloat(PurchaseKind type) {
        if (The.partnerSetup.currentPartnerConfig.prices.ContainsKey(type)) {
            return The.partnerSetup.currentPartnerConfig.prices[type].price;
        }

        Debug.LogWarning("No price for: " + type + " Partner:" + The.partnerSetup.partner);
        return 0;
    }

    public static float GetItemPriceReal(PurchaseKind type)
    {
        if (!PaymentServiceExists())
        {
            Debug.Log("Payment Service is null => while getting item price " + type);
            // Returns 1, not 0, when there is no payment service.
            return 1;
        }

        return The.paymentService.GetItemPriceReal(type);
    }

    /// <summary>
    /// The value is chosen in this order: the first active custom price targeting this product,
    /// then an active offer targeting it, then the product's own entry. This mirrors Purchase,
    /// which maps an origin product to its target. So a bought target product yields the origin
    /// product's value.
    /// </summary>
    public static int GetItemValue(PurchaseKind type) {
        if (!The.partnerSetup.currentPartnerConfig.prices.ContainsKey(type)) {
            Debug.LogWarning("Unable to find currentParter config price for " + type + " while getting Item Value");
            return 0;
        }

        // This requires the product itself to have a config entry, even when the value is taken
        // from the origin product.
        foreach (CustomPrice customPrice in Integration.customPrices) {
            if (customPrice.targetProductId != type) continue;
            if (!customPrice.Active()) continue;
            Debug.Log("Item value custom price: "+type+" -> "+customPrice.originProductId);
            return The.partnerSetup.currentPartnerConfig.prices[customPrice.originProductId].GetValue();
        }

        OfferData offer = SpecialSaleManager.ActiveOffer();
        if (offer != null && offer.targetProductId == type) {
            Debug.Log("Item value special offer price: " + type + " -> " + offer.originProductId);
            return The.partnerSetup.currentPartnerConfig.prices[offer.originProductId].GetValue();
        }

        return The.partnerSetup.currentPartnerConfig.prices[type].GetValue();
    }

    public static void Purchase(PurchaseKind type)
    {
        if (GlobalSetup.fakePurchases) {
            // Balance is passed as the current rubies plus the item value. No payment service is
            // involved.
            PurchaseMade(type, Wealth.Get(WealthType.RUBIES) + GetItemValue(type), GetItemValue(type));
            return;
        }
        
        // The first active custom price whose origin is this product wins; any later matches are
        // ignored.
        foreach (CustomPrice customPrice in Integration.customPrices) {
            if (customPrice.originProductId != type) continue;
            if (!customPrice.Active()) continue;
            Debug.Log("Purchase custom price: " + type + " -> " + customPrice.targetProductId);
            The.paymentService.Purchase(customPrice.targetProductId);
            return;
        }

        // An offer is checked only when no custom price matched, so a custom price takes
        // precedence over a special offer.
        OfferData offer = SpecialSaleManager.ActiveOffer();
        if (offer != null && offer.originProductId == type) {
            Debug.Log("Purchase special offer: " + type + " -> " + offer.targetProductId);
            The.paymentService.Purchase(offer.targetProductId);
            return;
        }

        The.paymentService.Purchase(type);
    }

    public static string GetItemPrice(PurchaseKind type) {
        if (!PaymentServiceExists()) {
            Debug.Log("Payment Service is null => while getting item price " + type);
            return string.Empty;
        }

        return The.paymentService.GetItemPrice(type);
    }

    public static string GetItemPriceLocalized(PurchaseKind type)
    {
        if (!PaymentServiceExists()) {
            Debug.Log("Payment Service is null => while getting item price " + type);
            return string.Empty;
        }

		string localized = The.paymentService.GetItemPriceLocalized(type);
		if (string.IsNullOrEmpty(localized)) {
            // Falls back to the configured price, formatted with the current culture's "N" format.
            // For example, 5 becomes "5.00" in a culture that uses two decimal digits.
            localized = GetItemPriceFloat(type).ToString("N");
        }

        return localized;
    }

    public static int GetItemDiscount(PurchaseKind type)
    {
        // The discount, base and bonus getters all return 0 with a warning when the product has no
        // entry in the partner config.
        if (The.partnerSetup.currentPartnerConfig.prices.ContainsKey(type))
        {
            return The.partnerSetup.currentPartnerConfig.prices[type].discount;
        }

        Debug.LogWarning("Unable to find currentParter config price for " + type + " while getting discount Value");
        return 0;
    }

    public static int GetItemBaseValue(PurchaseKind type)
    {
        if (The.partnerSetup.currentPartnerConfig.prices.ContainsKey(type))
        {
            return The.partnerSetup.currentPartnerConfig.prices[type].baseRubies;
        }

        Debug.LogWarning("Unable to find currentParter config price for " + type + " while getting Base Ruby Value");
        return 0;
    }

    public static int GetItemBonusValue(PurchaseKind type)
    {
        if (The.partnerSetup.currentPartnerConfig.prices.ContainsKey(type))
        {
            return The.partnerSetup.currentPartnerConfig.prices[type].bonusRubies;
        }

        Debug.LogWarning("Unable to find currentParter config price for " + type + " while getting Bonus Ruby Value");
        return 0;
    }

    public static string GetPartnerCurrencyIcon()
    {
        return The.partnerSetup.currentPartnerConfig.partnerCurrencyIcon;
    }

    /// <summary>
    /// This is a plain null check, unlike the bool conversion used in CreatePaymentService.
    /// </summary>
    public static bool PaymentServiceExists()
	{
		return The.paymentService != null;
	}

    public static string GetClientSystemUid()
    {
        if (!PaymentServiceExists())
        {
            Debug.Log("Payment Service is null => while getting ClientSystemUid");
            return string.Empty;
        }

        return The.paymentService.GetClientId();
    }

    public static string GetCurrencySymbol()
    {
        if (!PaymentServiceExists())
        {
            Debug.Log("Payment Service is null => while getting GetCurrencySymbol");
            return string.Empty;
        }

        return The.paymentService.GetCurrencySymbol();
    }
}
