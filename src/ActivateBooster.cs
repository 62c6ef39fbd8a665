/// <summary>
/// A booster-use statistic: CollectBoosterStat reports one record with the level index, amounts,
/// score and ruby figures, then sends a Booster/Used event hit named after the booster.
/// </summary>
public class ActivateBooster : GameStat
{
	public int indexTotal;
	public string boosterName;
	public int usedAmount;
	public int finalAmount;
	public int score;
	public int startingRubies;
	public int deltaRubies;
	public int finalRubies;

	/// <summary>
	/// Each call sends exactly one record and one event hit with a count of 1.
	/// </summary>
	public static void CollectBoosterStat(int indexTotal, string boosterName, int usedAmount, int finalAmount, int score, int startingRubies, int deltaRubies, int finalRubies)
	{
		Report(new ActivateBooster { indexTotal = indexTotal, boosterName = boosterName, usedAmount = usedAmount, finalAmount = finalAmount, score = score, startingRubies = startingRubies, deltaRubies = deltaRubies, finalRubies = finalRubies });
		StatisticCollector.SendEventHit("Booster", boosterName, "Used", 1);
	}
}
