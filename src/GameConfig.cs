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
	public HashSet<Flag> flags = new HashSet<Flag> { Flag.SHOW_TUTORIAL, Flag.ShowMailBox };
	public HashSet<PartnerKind> supportedPartnersSet = new HashSet<PartnerKind> { PartnerKind.PlaystoreAndroid, PartnerKind.Facebook, PartnerKind.GooglePlus };
	public Dictionary<string, string> leaderboardsGooglePlayDict = new Dictionary<string, string>();
	public Dictionary<Campaign, int> levelCountDict = new Dictionary<Campaign, int>();

	public PartnerKind partner
	{
		get { return The.partnerSetup.partner; }
	}

	public string levelsUpdateUrl
	{
		get { return The.setup.LobbyServerAddress + "levels"; }
	}

	public string logsUrl
	{
		get { return The.setup.LobbyServerAddress.TrimEnd('/'); }
	}

	public bool HasFlag(Flag flag)
	{
		return flags.Contains(flag);
	}
}
