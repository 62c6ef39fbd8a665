/*
 * Per-partner settings: a price table keyed by purchase kind, plus feature flags for login,
 * sharing, friends, leaderboards and multiplayer. Fields start at the defaults set here;
 * PartnerSetup changes only the real-money and local-wealth flags, for the Nopay partner.
 */
using System.Collections.Generic;

public class PartnerConfig
{
	/// <summary>
	/// Each entry gives ItemPrice a decimal price and an integer equal to the ruby count in the
	/// kind's name; no_ads and the subscription pass 0.
	/// </summary>
	public Dictionary<PurchaseKind, ItemPrice> prices = new Dictionary<PurchaseKind, ItemPrice>
	{
		{ PurchaseKind.purchase_25_rubies_playstore, new ItemPrice(0.99f, 25) },
		{ PurchaseKind.purchase_55_rubies_playstore, new ItemPrice(1.99f, 55) },
		{ PurchaseKind.purchase_120_rubies_playstore, new ItemPrice(3.99f, 120) },
		{ PurchaseKind.purchase_260_rubies_playstore, new ItemPrice(7.99f, 260) },
		{ PurchaseKind.purchase_700_rubies_playstore, new ItemPrice(19.99f, 700) },
		{ PurchaseKind.purchase_1500_rubies_playstore, new ItemPrice(39.99f, 1500) },
		{ PurchaseKind.purchase_4000_rubies_playstore, new ItemPrice(99.99f, 4000) },
		{ PurchaseKind.no_ads, new ItemPrice(2.99f, 0) },
		{ PurchaseKind.premium_account_subscription, new ItemPrice(4.99f, 0) },
	};
	public bool authDisabled;
	public bool localWealth;
	public bool realMoneyPurchaseDisabled;
	/// <summary>
	/// Friends, the first two login options and sharing default to on; the other flags default to
	/// false.
	/// </summary>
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
