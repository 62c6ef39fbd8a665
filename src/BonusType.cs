/// <summary>
/// How a bonus is granted: daily, chained daily, once, referral or VIP.
/// </summary>
public enum BonusType {
	PER_DAY,
	PER_DAY_CHAINED,
	ONE_TIME,
	REFERRAL,
	VIP,
}
