/*
 * Abstract base for leaderboard and achievement services; subclasses implement authentication,
 * display, and campaign-plus-index id lookup, while Init defaults to nothing.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public abstract class LeaderboardAchievementAbstract
{
    public virtual void Init() {}
    public abstract void Authenticate();
    public abstract void ShowLeaderboard(string leaderboardName);
    public abstract string GetLeaderboardId(string campaign, int index);
    public abstract string GetAchievementId(string campaign, int index);

    public abstract void ShowUI();
}
