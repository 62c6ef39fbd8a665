/// <summary>
/// Invite statistic whose public fields GameStat.SerializeJson writes as JSON keys.
/// </summary>
public class InviteFriendStat : GameStat
{
	public string friendUid;
	public int friendCount;
	public int totalInvitedCount;
	public int maxLevel;
}
