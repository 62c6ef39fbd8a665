using System.Collections.Generic;

public class PartnerConfig
{
	public Dictionary<PurchaseKind, ItemPrice> prices = new Dictionary<PurchaseKind, ItemPrice>();
	public bool authDisabled;
	public bool localWealth;
	public bool realMoneyPurchaseDisabled;
	public bool isFriendsSupported = true;
	public bool canLoginWithFb = true;
	public bool canLoginWithGoogle = true;
	public bool canLoginWithKakao;
	public bool canLoginWithOk;
	public bool canShare = true;
	public bool autoShare;
	public bool enabledLeaderboards;
	public bool profilesEnabled;
	public bool keyOptionsEnabled;
	public bool fullMultiplayer;
	public bool multiplayerDisabled;
	public string partnerCurrencyIcon = string.Empty;
	public string partnerShareIcon = string.Empty;
	public ShareImageSize shareImageSize = ShareImageSize.Standart;
}
