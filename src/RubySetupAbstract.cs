/*
 * Defines the premium-currency pricing contract: abstract booster, gold-pack and star-trade
 * lookups, plus overridable defaults for lives, gifts, price ratios, campaign prices and mission
 * rewards. GoldPackConfig reads its ratio through The.rubySetup, so a pack's bonus depends on
 * whichever setup is installed there. GetMinimalPack searches the payment service's ruby packs for
 * the smallest one that covers a price.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoldPackConfig
{
    public GoldPack Pack;
    public int Gold;
    public int Ruby;

    /// <summary>
    /// Bonus is the gold above the flat rate: with a ratio of 1000, 52500 gold for 50 rubies gives
    /// 52500 - 50000 = 2500.
    /// </summary>
    public int GetBonusGold() {
        return Gold - The.rubySetup.RubiesToGoldRatio * Ruby;
    }
}

public abstract class RubySetupAbstract {
    #region BOOSTERS
    public abstract int GetBoosterPrice(SpellKind spellKind);
    public abstract int GetBoosterCount(SpellKind spellKind);
    #endregion

    #region SALES
    public abstract List<GoldPackConfig> GoldExchangeRates { get; }

    public abstract GoldPackConfig GetGoldExchangeRate(GoldPack pack);

    public abstract List<SpellKind> GetBoosters();

    public abstract List<KeyValuePair<int, int>> StarsExchangeRates { get; }

    public abstract int GetStarsExchangeRate(int stars);

    public abstract int StartingRubies();
    #endregion

    #region LIVES
    public virtual int MaxLives {
        get { return 5; }
    }

    public virtual int LifeIncomeDelay {
        get {
            var baseRefill = 1800;

            // With fast refill active the 1800 base is scaled by LifeRefillMultiplier, so 1800 *
            // 0.5 gives 900; the cast drops any fraction.
            return Integration.FastRefillActive() ? (int) (baseRefill * LifeRefillMultiplier) : baseRefill;
        }
    }

    public virtual float LifeRefillMultiplier {
        get {
            return 0.5f;
        }
    }
    #endregion

    #region GIFTS
    public virtual float GiftsInterval {
        // Evaluates to 86400, the number of seconds in a day.
        get { return 60*60*24; }
    }
    #endregion

    #region PRICE RATIOS
    public virtual int StarToRubyRatio {
        get { return 5; }
    }

    public virtual int LifeToRubyRatio {
        get { return 5; }
    }

    public virtual int RubiesToGoldRatio {
        get { return 1000; }
    }
    #endregion

    #region PURCHASES
    public virtual int WealthUpdateTimeout {
        get { return 5; }
    }
    #endregion

    #region CAMPAIGNS
    public virtual int CampaignUnlockerPrice {
        get { return 0; }
    }

    public virtual int KeyPrice {
        get { return 8; }
    }

    public virtual int LevelUnlockPrice {
        get { return 80; }
    }
    #endregion

    #region REWARDS
    public virtual int GetRubyRewardForMissionOnce(Campaign campaign, int level) {
        return 0;
    }

    public virtual int GetRubyRewardForMissionEveryWin(Campaign campaign, int level) {
        return 0;
    }
    #endregion

    #region FAST PURCHASE    
    public virtual bool UseFastPurchase(SpellKind spellKind, out PurchaseKind type) {
        type = PurchaseKind.None;
        return false;
    }
    #endregion

    #region BUY RUBIES
    /// <summary>
    /// Keeps the smallest pack value that is still at least price, and the strict comparison keeps
    /// the first pack on ties. For price 500 with packs worth 100 and 300 no pack qualifies and
    /// PurchaseKind.None is returned.
    /// </summary>
    public PurchaseKind GetMinimalPack(int price) {
        int bestPrice = int.MaxValue;
        PurchaseKind bestPack = PurchaseKind.None;

        foreach (PurchaseKind rubiesPack in The.paymentService.GetAllRubiesPacks()) {
            int itemValue = Payments.GetItemValue(rubiesPack);
            if (itemValue < bestPrice && itemValue >= price) {
                bestPrice = itemValue;
                bestPack = rubiesPack;
            }
        }

        return bestPack;
    }

    #endregion
}
