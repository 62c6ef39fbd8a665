/*
 * Holds fixed premium-currency prices: booster price and count tables picked by the configured
 * skin, gold packs and star trades indexed into dictionaries by the constructor, and flat key and
 * unlock prices. The constructor must run before any gold or stars lookup, because it builds those
 * dictionaries from the field initializers. Booster queries read The.config.skin on every call, so
 * a skin change applies at once.
 */
using System.Collections.Generic;

public class RubySetup : RubySetupAbstract
{
    /// <summary>
    /// The first BoosterConfig argument is read back as price and the second as count, so Shuffle
    /// here costs 10 for 1.
    /// </summary>
    private static readonly Dictionary<SpellKind, BoosterConfig> BoosterPriceAndCountDefault = new Dictionary<SpellKind, BoosterConfig>
    {
        { SpellKind.AddMoves,   new BoosterConfig(15, 1) },
        { SpellKind.AddTime,    new BoosterConfig(15, 1) },
        { SpellKind.Shuffle,    new BoosterConfig(10, 1) },
        { SpellKind.Joker,      new BoosterConfig(15, 1) },
        { SpellKind.Mega,       new BoosterConfig(20, 1) },
        { SpellKind.Killer,     new BoosterConfig(25, 1) },
    };

    private static readonly Dictionary<SpellKind, BoosterConfig> BoosterPriceAndCountJuiceFruitPop = new Dictionary<SpellKind, BoosterConfig>
    {
        { SpellKind.AddMoves,   new BoosterConfig(15, 1) },
        { SpellKind.AddTime,    new BoosterConfig(15, 1) },
        { SpellKind.Shuffle,    new BoosterConfig(20, 3) },
        { SpellKind.Joker,      new BoosterConfig(25, 3) },
        { SpellKind.Mega,       new BoosterConfig(30, 3) },
        { SpellKind.Killer,     new BoosterConfig(50, 3) },
    };

    private static readonly Dictionary<SpellKind, BoosterConfig> BoosterPriceAndCountJuiceFruitPopKorean = new Dictionary<SpellKind, BoosterConfig>
    {
        { SpellKind.AddMoves,   new BoosterConfig(15, 1) },
        { SpellKind.AddTime,    new BoosterConfig(15, 1) },
        { SpellKind.Shuffle,    new BoosterConfig(25, 3) },
        { SpellKind.Joker,      new BoosterConfig(35, 3) },
        { SpellKind.Mega,       new BoosterConfig(60, 3) },
        { SpellKind.Killer,     new BoosterConfig(40, 3) },
    };

	/// <summary>
	/// Gold per ruby grows with pack size: Pack25 gives 1000 per ruby, Pack50 gives 1050 and
	/// Pack1000 gives 1250.
	/// </summary>
	public List<GoldPackConfig> goldExchangeRates = new List<GoldPackConfig>()
	{
		new GoldPackConfig(){Pack = GoldPack.Pack25, Gold = 25000, Ruby = 25},
		new GoldPackConfig(){Pack = GoldPack.Pack50, Gold = 52500, Ruby = 50},
		new GoldPackConfig(){Pack = GoldPack.Pack100, Gold = 110000, Ruby = 100},
		new GoldPackConfig(){Pack = GoldPack.Pack200, Gold = 230000, Ruby = 200},
		new GoldPackConfig(){Pack = GoldPack.Pack500, Gold = 600000, Ruby = 500},
		new GoldPackConfig(){Pack = GoldPack.Pack1000, Gold = 1250000, Ruby = 1000},
	};
	
	public Dictionary<GoldPack, GoldPackConfig> GoldExchangeRatesDict;

	/// <summary>
	/// Pairs are keyed by their first number, so GetStarsExchangeRate(10) returns 50.
	/// </summary>
	public List<KeyValuePair<int, int>> starsExchangeRates = new List<KeyValuePair<int, int>>()
	{
        new KeyValuePair<int,int>(2, 10),
        new KeyValuePair<int,int>(5, 25),
        new KeyValuePair<int,int>(10, 50),
        new KeyValuePair<int,int>(20, 100),
        new KeyValuePair<int,int>(30, 150),
        new KeyValuePair<int,int>(100, 400),
	};

    public Dictionary<int, int> StarsExchangeRatesDict = new Dictionary<int, int>();

	/// <summary>
	/// Static, so each construction replaces the list for all instances. It is filled from the
	/// default table's keys whatever skin is set.
	/// </summary>
	public static List<SpellKind> Boosters;

    public RubySetup()
	{
		GoldExchangeRatesDict = new Dictionary<GoldPack, GoldPackConfig>();
		// Add throws on a repeated Pack, so each GoldPack may appear only once. The same holds for
		// first numbers in starsExchangeRates.
		foreach (var config in goldExchangeRates)
		{
			GoldExchangeRatesDict.Add(config.Pack, config);
		}

        foreach (var c in starsExchangeRates)
        {
            StarsExchangeRatesDict.Add(c.Key, c.Value);
        }

		Boosters = new List<SpellKind>();
		foreach (var pair in BoosterPriceAndCountDefault)
		{
			Boosters.Add(pair.Key);
		}
	}

    public override int GetBoosterPrice(SpellKind spellKind)
    {
        var configs = GetBoosterConfig();
        // A kind missing from the active table yields 0 rather than throwing.
        if (!configs.ContainsKey(spellKind))
        {
            return 0;
        }

        return configs[spellKind].price;
    }

    public override int GetBoosterCount(SpellKind spellKind)
    {
        var configs = GetBoosterConfig();
        if (!configs.ContainsKey(spellKind))
        {
            return 0;
        }

        return configs[spellKind].count;
    }

    /// <summary>
    /// Returns the shared static table itself, so a caller that edits it changes prices for every
    /// later lookup. "JuiceFuitPop2" falls through to the Korean table, and any unmatched skin gets
    /// the default.
    /// </summary>
    private static Dictionary<SpellKind, BoosterConfig> GetBoosterConfig()
    {
        Dictionary<SpellKind, BoosterConfig> configs;
        switch (The.config.skin)
        {
            case "JuiceFuitPop":
                configs = BoosterPriceAndCountJuiceFruitPop;
                break;
            case "JuiceFuitPop2":
            case "JuiceFuitPopKorean":
                configs = BoosterPriceAndCountJuiceFruitPopKorean;
                break;
            default:
                configs = BoosterPriceAndCountDefault;
                break;
        }
        return configs;
    }

    public override List<GoldPackConfig> GoldExchangeRates
	{
        get { return goldExchangeRates; }
	}

	public override GoldPackConfig GetGoldExchangeRate(GoldPack pack)
	{
		// Unlike the booster lookups, an unknown pack throws KeyNotFoundException.
		return GoldExchangeRatesDict[pack];
	}

    public override List<SpellKind> GetBoosters()
	{
		return Boosters;
	}

    public override List<KeyValuePair<int, int>> StarsExchangeRates
	{
        get { return starsExchangeRates; }
	}

	public override int GetStarsExchangeRate(int stars)
	{
		// Only exact first numbers are valid: 3 throws KeyNotFoundException instead of matching a
		// nearby entry.
		return StarsExchangeRatesDict[stars];
	}

    static private Dictionary<string, int> anr;

	public override bool UseFastPurchase(SpellKind spellKind, out PurchaseKind type)
    {
        // Fast purchase is never offered, whatever the spell kind.
        type = PurchaseKind.None;
        return false;
    }

    public override int StartingRubies()
    {
        // This is an exact string match, so "JuiceFuitPop2" still starts with 20 even though it
        // shares the Korean booster table.
        if (The.config.skin == "JuiceFuitPopKorean")
        {
            return 0;
        }
        return 20;
    }

    public override int KeyPrice
    {
        get { return 9; }
    }

    public override int LevelUnlockPrice
    {
        get { return 27; }
    }

    public override int GetRubyRewardForMissionOnce(Campaign campaign, int level)
    {
        GameLogicBase.lfloat reward;
        return GoldSetup.RubyRewardForMissionOnce.TryGetValue(campaign, out reward) ? (int)(float)reward : 0;
    }

    public override int GetRubyRewardForMissionEveryWin(Campaign campaign, int level)
    {
        GameLogicBase.lfloat reward;
        return GoldSetup.RubyRewardForMissionEveryWin.TryGetValue(campaign, out reward) ? (int)(float)reward : 0;
    }
}
