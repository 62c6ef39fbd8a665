/*
 * Offers the premium subscription, removal of ads, or going on free after a full-screen ad.
 * ShowPremiumAndAdsPopup fetches the preloaded instance, then SetText fills in the localized
 * prices and wires the three buttons before the animation starts. PopupExists gates the whole
 * offer on the VIP config flag as well as on the prefab being present.
 */
using UnityEngine;

public class PremiumPopup : IngamePopup
{
    public UIButton PremiumButton;
    public UIButton NoAdsButton;
    public UIButton FreeButton;
    public UILabel PremiumPrice;
    public UILabel NoAdsPrice;

    /// <summary>
    /// The premium price label and button are optional, while the no-ads and free controls are used
    /// without null checks.
    /// </summary>
    internal void SetText()
    {
        if (PremiumPrice != null)
        {
            PremiumPrice.text = Payments.GetItemPriceLocalized(PurchaseKind.premium_account_subscription);
        }
        NoAdsPrice.text = Payments.GetItemPriceLocalized(PurchaseKind.no_ads);
        if (PremiumButton != null)
        {
            // EventDelegate.Set replaces the existing handlers, so showing the reused popup again
            // does not stack purchase calls.
            EventDelegate.Set(PremiumButton.onClick, delegate
            {
                Payments.Purchase(PurchaseKind.premium_account_subscription);
                Close();
            });
        }
        EventDelegate.Set(NoAdsButton.onClick, delegate
        {
            Payments.Purchase(PurchaseKind.no_ads);
            Close();
        });
        EventDelegate.Set(FreeButton.onClick, delegate
        {
            // The popup closes first and the ad is shown after that, and only if ads are allowed
            // right now.
            Close();
            ShowAd();
        });
        if (ZenmerexHelper.ShowAdsNow())
        {
            // The ad is preloaded while the offer is on screen, so it can be ready if the player
            // picks the free option.
            ZenmerexHelper.PreloadFullScreenAd();
        }
    }

    private void ShowAd()
    {
        if (ZenmerexHelper.ShowAdsNow())
        {
            Debug.Log("FullScreenAd");
            ZenmerexHelper.ShowFullscreenAd(5.0f);
        }
    }

    public static bool PopupExists()
    {
        // With the VIP flag off, the popup counts as missing even when its prefab exists.
        if (!The.config.HasFlag(Flag.VIP_ENABLED)) return false;
        return PrefabLibrary.PopupExists(typeof(PremiumPopup));
    }
    
    public static void ShowPremiumAndAdsPopup()
    {
        var popup = PrefabLibrary.GetPreloadedPopup(typeof (PremiumPopup)) as PremiumPopup;
        popup.SetText();
        popup.StartAnimation();
    }
}
