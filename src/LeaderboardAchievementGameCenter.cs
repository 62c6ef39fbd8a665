/*
 * Game Center backend for the leaderboard service. It turns on the built-in achievement banner and
 * authenticates with the service's callback. Ids are LEAD_ or ACH_ plus the upper-cased campaign
 * and the index, so "main" with 2 gives LEAD_MAIN2.
 */
using System;

using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class LeaderboardAchievementGameCenter : LeaderboardAchievementAbstract {

	public override void Init() {
		GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
	}

	public override void Authenticate() {
		Social.localUser.Authenticate(LeaderboardAchievementService.ProcessAuthentication);
	}

	public override void ShowLeaderboard(string leaderboardName) {
		GameCenterPlatform.ShowLeaderboardUI(leaderboardName, TimeScope.AllTime);
	}

	public override string GetLeaderboardId(string campaign, int index) {
		return "LEAD_"+campaign.ToUpper()+index;
	}

	public override string GetAchievementId(string campaign, int index) {
		return "ACH_"+campaign.ToUpper()+index;
	}

	public override void ShowUI() {
		Social.ShowAchievementsUI();
	}
}
