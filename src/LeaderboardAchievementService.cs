/*
 * Static front over a backend held in instance, which must be assigned before Init. Init stores
 * the callback, then runs the backend's Init and Authenticate. The result arrives in
 * ProcessAuthentication, which syncs login buttons and forwards it. Score and achievement reports
 * are skipped unless the local user is authenticated.
 */
using System;

using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class LeaderboardAchievementService : MonoBehaviour {

	public static LeaderboardAchievementAbstract instance = null;

	/// <summary>
	/// Init must set this before ProcessAuthentication runs, since it is invoked unchecked.
	/// </summary>
	private static System.Action<bool> onAuthenticated;

	public static void Init(System.Action<bool> callback) {
		onAuthenticated = callback;
		Debug.Log("initialize leaderboard/achievement service");
		if (instance == null) {
			Debug.LogError("Could not create LeaderboardAchievementService instance");
			return;
		}

		instance.Init();
		instance.Authenticate();
	}

	public static bool IsAuthenticated() {
		return Social.localUser.authenticated;
	}

	public static string GetUserId() {
		return Social.localUser.id;
	}

	/// <summary>
	/// These forwarders require instance to be set.
	/// </summary>
	public static void ShowLeaderboard(string leaderboardName) {
		instance.ShowLeaderboard(leaderboardName);
	}

	public static void ShowLeaderboard(string campaign, int levelIndex) {
		ShowLeaderboard(instance.GetLeaderboardId(campaign, levelIndex));
	}

	public static void PublishScore(string campaign, int levelIndex, long score) {
		if (!IsAuthenticated()) {
			Debug.Log("Not authenticated to report scores");
			return;
		}
		string leaderboardId = instance.GetLeaderboardId(campaign, levelIndex);
		// A backend returning an empty id means the score is not sent.
		if (!string.IsNullOrEmpty(leaderboardId)) {
			ReportScore(score, leaderboardId);
		} else {
			Debug.Log("No id found for leaderboard - " + leaderboardId);
		}
	}

	public static void ProcessAuthentication(bool success) {
		if (success) {
			Debug.Log("Game center authenticated for user: " + Social.localUser.id);
		} else {
			Debug.Log("Failed to authenticate with Game Center.");
		}

		LoginButtons.SyncAllLoginButtons();
		onAuthenticated(success);
	}

	// Call this to clear the achievement progress
	public void ResetAchievementProgress() {
		// Call the reset API provided in the Plugin
		GameCenterPlatform.ResetAllAchievements(delegate(bool resetResult) {
			Debug.Log((!resetResult) ? "Achievement reset failure." : "Achievements have been Reset");
		});
	}

	// Call this to unlock an achievement
	public static void UnlockAchievement(string campaign, int index) {
	    if (!IsAuthenticated())
	    {
	        Debug.Log("Not authenticated to unlock achievements");
	        return;
	    }
		// Progress 100.0 reports the achievement as fully completed.
		ReportAchievement(instance.GetAchievementId(campaign, index), 100.0);
	}

	static void ReportAchievement(string achievementId, double progress) {
		Debug.Log("Reporting progress " + progress + " on achievement " + achievementId);
		Social.ReportProgress(achievementId, progress, success => {
			Debug.Log(success ? "Successfully reported achievement " + achievementId : "Failed to report achievement " + achievementId);
		});
	}

	static void ReportScore(long score, string leaderboardID) {
		Debug.Log("Reporting score " + score + " on leaderboard " + leaderboardID);
		Social.ReportScore(score, leaderboardID, success => {
			Debug.Log(success ? "Successfully reported score to leaderboard " + leaderboardID : "Failed to report score to leaderboard " + leaderboardID);
		});
	}

	public static void ShowUI()
	{
		instance.ShowUI();
	}
	
}
