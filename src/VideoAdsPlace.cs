/// <summary>
/// Four values with None first, so a default value of 0 means None.
/// </summary>
public enum VideoAdsPlace
{
	None,
	WinLevelAuto,
	LoseLevelAuto,
	ScheduledGift
}
