public class LeaderboardsButton : AchievementsButton
{
}
