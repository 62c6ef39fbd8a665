/// <summary>
/// Reports a passed gate with the starting, changed and final ruby amounts through GameStat's
/// Report.
/// </summary>
public class PassGateStat : GameStat
{
	public string gatePassed;
	public int startingRubies;
	public int deltaRubies;
	public int finalRubies;

	public static void ReportPassGateStat(string gatePassed, int startingRubies, int deltaRubies, int finalRubies)
	{
		Report(new PassGateStat { gatePassed = gatePassed, startingRubies = startingRubies, deltaRubies = deltaRubies, finalRubies = finalRubies });
	}
}
