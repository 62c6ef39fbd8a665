/// <summary>
/// Special event kinds: sale popup, fast refill, item bonus, video ad.
/// </summary>
public enum SpecialEventType {
	SALE_POPUP, FAST_REFILL, ITEM_BONUS, VIDEO_AD
}
