/*
 * Holds the game's build-wide settings: identity strings, the enabled feature flags and partners,
 * and leaderboard and level-count tables. Server URLs and the partner are read live from The.setup
 * and The.partnerSetup, so they follow whatever those hold at call time.
 */
using System.Collections.Generic;

public class GameConfig
{
	public string Version = "1.0";
	public string bundleID = "com.example.match3";
	public string codename = "L";
	public string skin = SkinKind.None;
	public Language defaultLanguage = Language.English;
	public AllLevels allLevelsPrefab;
	public string FBInviteUrl = string.Empty;
	public string FBInviteImageUrl = string.Empty;
	public HashSet<Flag> flags = new HashSet<Flag> { Flag.SHOW_TUTORIAL, Flag.ShowMailBox, Flag.DynamicDifficulty, Flag.PUBLISH_ACTIONS, Flag.SHOW_HOUSEADS,
		Flag.SPAWN_TEXT_STAR, Flag.VIP_ENABLED, Flag.HasStarring, Flag.VideoAds, Flag.ShowBannerAds, Flag.ShowInterstitialAds };
	public HashSet<PartnerKind> supportedPartnersSet = new HashSet<PartnerKind> { PartnerKind.PlaystoreAndroid, PartnerKind.Facebook, PartnerKind.GooglePlus };
	public Dictionary<string, string> leaderboardsGooglePlayDict = new Dictionary<string, string>();
	public Dictionary<Campaign, int> levelCountDict = new Dictionary<Campaign, int>();

	public PartnerKind partner
	{
		get { return The.partnerSetup.partner; }
	}

	public string levelsUpdateUrl
	{
		// The address is concatenated with no separator, so it must end with '/' for the path to
		// be right.
		get { return The.setup.LobbyServerAddress + "levels"; }
	}

	public string logsUrl
	{
		// TrimEnd removes every trailing slash, so an address ending in "/" or "//" gives the same
		// result.
		get { return The.setup.LobbyServerAddress.TrimEnd('/'); }
	}

	// LOCAL_BONUSES is on for a partner whose bonuses come from the game itself: one that keeps its wealth on the device.
	public bool HasFlag(Flag flag)
	{
		// && binds tighter than ||, so the partner check applies to LOCAL_BONUSES alone; every
		// other flag is decided by the set.
		return flags.Contains(flag) || flag == Flag.LOCAL_BONUSES && The.partnerSetup.currentPartnerConfig.localWealth;
	}
}
