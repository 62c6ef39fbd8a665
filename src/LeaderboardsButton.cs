/// <summary>
/// On click, opens the leaderboard for the furthest unlocked campaign and level.
/// </summary>
public class LeaderboardsButton : AchievementsButton
{
	void OnClick()
	{
		CampaignLevelIndex level = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
		Integration.ShowLeaderboard(level.campaign, level.levelIndex);
	}
}
