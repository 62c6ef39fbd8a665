/// <summary>
/// Carries one finished level's result; CollectLevelStat reports it as a game stat and also sends
/// an analytics hit.
/// </summary>
public class LevelStat : GameStat
{
	public int indexTotal;
	public int score;
	public int stars;
	public string comment;
	public bool win;
	public bool wasCompleted;
	public int usedBoosters;
	public int startingRubies;
	public int deltaRubies;
	public int finalRubies;
	public string raw;

	public static void CollectLevelStat(int indexTotal, int score, int stars, string comment, bool win, bool wasCompleted, int usedBoosters, int startingRubies, int deltaRubies, int finalRubies)
	{
		Report(new LevelStat { indexTotal = indexTotal, score = score, stars = stars, comment = comment, win = win, wasCompleted = wasCompleted, usedBoosters = usedBoosters, startingRubies = startingRubies, deltaRubies = deltaRubies, finalRubies = finalRubies });
		// The hit uses category Levels, the level's total index as action, Win or Lose as label
		// and the score as value.
		StatisticCollector.SendEventHit("Levels", indexTotal.ToString(), win ? "Win" : "Lose", score);
	}
}
