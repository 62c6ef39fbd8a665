using UnityEngine;

public class LeaderboardsButton : MonoBehaviour
{
	private static LeaderboardsButton instance;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		Sync();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public static void SyncInstance()
	{
		if (instance != null)
		{
			instance.Sync();
		}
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
