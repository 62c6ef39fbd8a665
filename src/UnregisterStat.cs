/// <summary>
/// Reports a max level and gold amount as an unregister stat, with Report's second argument set to
/// true.
/// </summary>
public class UnregisterStat : GameStat
{
	public int maxLevel;
	public int goldAmount;

	public static void ReportUnregisterStat(int maxLevel, int goldAmount)
	{
		Report(new UnregisterStat { maxLevel = maxLevel, goldAmount = goldAmount }, true);
	}
}
