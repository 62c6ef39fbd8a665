/// <summary>
/// Ad sources the game can show, with None meaning no ad.
/// </summary>
public enum AdType {
	None,
	UnityAds,
	AdMobAds,
	AdMobInterstitial,
	ZenmerexHouseAds,
	FacebookInterstitial,
	AdMobMediationInterstitial
}
