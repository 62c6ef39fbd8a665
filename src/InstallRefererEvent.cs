/// <summary>
/// Install-source statistic sent through Report with flush set, so StatisticCollector.Flush runs
/// rather than Apply.
/// </summary>
public class InstallRefererEvent : GameStat
{
	public int delay;
	public string utm_source;
	public string utm_medium;
	public string utm_term;
	public string utm_content;
	public string utm_campaign;

	public InstallRefererEvent(int delay)
	{
		this.delay = delay;
	}

	public static void InstallRefererEventStat(InstallRefererEvent e)
	{
		Report(e, true);
	}
}
