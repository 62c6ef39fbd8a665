/// <summary>
/// Reports a level start with the lives and gold figures and the highest unlocked level, then sends
/// a Levels event hit labelled with the level number and Start. maxLevel falls back to 0 when no
/// unlocked level is found.
/// </summary>
public class StartLevelStat : GameStat
{
	public int level;
	public int maxLevel;
	public int livesCount;
	public int livesDelta;
	public int goldStart;
	public int goldDelta;
	public int goldFinal;

	public static void ReportLevelStart(int level, int livesCount, int livesDelta, int goldStart, int goldDelta, int goldFinal)
	{
		CampaignLevelIndex max = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
		Report(new StartLevelStat { level = level, maxLevel = max != null ? max.GetTotalIndex() : 0, livesCount = livesCount, livesDelta = livesDelta, goldStart = goldStart, goldDelta = goldDelta, goldFinal = goldFinal });
		StatisticCollector.SendEventHit("Levels", level.ToString(), "Start", 0);
	}
}
