/// <summary>
/// Statistic added once, when progress first becomes ready, recording the player's ruby count.
/// </summary>
public class GameInit : GameStat
{
	public int diamonds;
}
