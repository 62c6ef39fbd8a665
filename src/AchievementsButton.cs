/*
 * Every live button registers in a static list from Awake to OnDestroy, so SyncInstance can show
 * or hide all of them at once. A button shows only when leaderboards are enabled and the player is
 * signed in, and a click opens the service's UI.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementsButton : MonoBehaviour
{
	private static List<AchievementsButton> instances = new List<AchievementsButton>();

	void Awake()
	{
		instances.Add(this);
	}

	void Start()
	{
		Sync();
	}

	void OnDestroy()
	{
		instances.Remove(this);
	}

	public static void SyncInstance()
	{
		instances.ForEach(button => button.Sync());
	}

	private void Sync()
	{
		NGUITools.SetActiveSelf(gameObject, Integration.EnabledLeaderboards() && LeaderboardAchievementService.IsAuthenticated());
	}

	void OnClick()
	{
		LeaderboardAchievementService.ShowUI();
	}
}
