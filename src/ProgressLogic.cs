/*
 * Reads and changes the player's level progress in The.progress, and derives the current level,
 * stars earned and lock states from it. Most lookups go through Find, which returns null for
 * missing entries, so they report 0 or false without adding anything. Writers call
 * GetCampaignProgress and create entries as needed. Level indices start at 1. SetLevelCompleted
 * keeps the best result, unlocks the next level when allowed and saves to the server; key and
 * artifact changes save only locally.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ProgressLogic
{
	public static HashSet<LevelConfigAbstract> gotStar1 = new HashSet<LevelConfigAbstract>();
	public static HashSet<LevelConfigAbstract> gotStar2 = new HashSet<LevelConfigAbstract>();
	public static HashSet<LevelConfigAbstract> gotStar3 = new HashSet<LevelConfigAbstract>();

	/// <summary>
	/// Prepares a fresh save: stamps the current format and unlocks level 1 of the first campaign.
	/// </summary>
	public static void SetupDefaultSave(Progress result)
	{
		result.SaveVersion = ProgressAbstract.CurrentSaveFormat;
		Unlock(result.GetCampaignProgress(Campaign.FirstCampaign), 1);
	}

	/// <summary>
	/// Unlocks the level and raises maxUnlockedLevelIndex but never lowers it: with the maximum at
	/// 5, unlocking level 3 leaves it at 5.
	/// </summary>
	private static void Unlock(CampaignProgress campaignProgress, int levelIndex)
	{
		campaignProgress.UnlockLevel(levelIndex);
		if ((int)campaignProgress.maxUnlockedLevelIndex < levelIndex)
		{
			campaignProgress.maxUnlockedLevelIndex = levelIndex;
		}
	}

	/// <summary>
	/// Returns null when the progress, the campaign entry or the level entry is missing.
	/// </summary>
	private static LevelProgress Find(Campaign campaign, int levelIndex)
	{
		CampaignProgress campaignProgress;
		LevelProgress levelProgress;
		if (The.progress == null || !The.progress.ProgressByCampaign.TryGetValue(campaign, out campaignProgress) || campaignProgress == null || !campaignProgress.levelProgress.TryGetValue(levelIndex, out levelProgress))
		{
			return null;
		}
		return levelProgress;
	}

	private static bool IsCompleted(Campaign campaign, int levelIndex)
	{
		LevelProgress levelProgress = Find(campaign, levelIndex);
		return levelProgress != null && levelProgress.state == LevelStatus.Completed;
	}

	private static bool IsUnlocked(Campaign campaign, int levelIndex)
	{
		LevelProgress levelProgress = Find(campaign, levelIndex);
		return levelProgress != null && levelProgress.IsUnlocked();
	}

	/// <summary>
	/// Only completed levels have stars. The stored value is preferred, otherwise it is derived
	/// from the best score, and an unknown level config gives 0.
	/// </summary>
	private static int Stars(Campaign campaign, int levelIndex)
	{
		LevelProgress levelProgress = Find(campaign, levelIndex);
		if (levelProgress == null || levelProgress.state != LevelStatus.Completed)
		{
			return 0;
		}
		if (levelProgress.stars.HasValue)
		{
			return levelProgress.stars.Value;
		}
		LevelConfigAbstract level = The.campaigns.GetLevelByIndex(campaign, levelIndex, true);
		return level != null ? GetStars(level, levelProgress.MaxScores) : 0;
	}

	/// <summary>
	/// Counts completed levels across every campaign; a null progress gives 0.
	/// </summary>
	public static int GetTotalCompletedLevelsCount(ProgressAbstract progress)
	{
		int count = 0;
		if (progress != null)
		{
			foreach (CampaignProgress campaignProgress in progress.ProgressByCampaign.Values)
			{
				foreach (LevelProgress levelProgress in campaignProgress.levelProgress.Values)
				{
					if (levelProgress != null && levelProgress.state == LevelStatus.Completed)
					{
						count++;
					}
				}
			}
		}
		return count;
	}

	public static LevelRequirements GetRequirements(Campaign campaign, int levelIndex)
	{
		LevelConfigAbstract level = The.campaigns.GetLevelByIndex(campaign, levelIndex, true);
		// An unknown level yields empty requirements, which count as none.
		return level != null ? level.GetRequirements() : new LevelRequirements();
	}

	public static LevelConfigAbstract GetLevelConfig(CampaignLevelIndex index)
	{
		return index != null ? The.campaigns.GetLevelByIndex(index.campaign, index.levelIndex, true) : null;
	}

	/// <summary>
	/// Stars are earned in order, and the count stops at the first unmet threshold, capped at 3.
	/// With needed scores 1000, 2000 and 3000, a score of 2500 gives 2 and 999 gives 0.
	/// </summary>
	public static int GetStars(LevelConfigAbstract level, int score)
	{
		int stars = 0;
		while (stars < 3 && score >= level.GetNeededScoreFor(stars + 1))
		{
			stars++;
		}
		return stars;
	}

	public static int? GetStars(Campaign campaign, int levelIndex, int score)
	{
		LevelConfigAbstract level = The.campaigns.GetLevelByIndex(campaign, levelIndex, true);
		// Null rather than 0 when the level config is unknown, so callers can tell a missing level
		// from a zero score.
		return level != null ? GetStars(level, score) : (int?)null;
	}

	public static int GetStars(LevelConfigAbstract level)
	{
		return Stars(level.Campaign, level.Index);
	}

	public static void SetLevelCompleted(Campaign campaign, int levelIndex, int score)
	{
		CampaignProgress campaignProgress = The.progress.GetCampaignProgress(campaign);
		LevelProgress levelProgress;
		if (!campaignProgress.levelProgress.TryGetValue(levelIndex, out levelProgress) || levelProgress == null)
		{
			levelProgress = new LevelProgress();
			campaignProgress.levelProgress[levelIndex] = levelProgress;
		}
		// Best score and best stars are each kept: with a stored best of 3000 (2 stars), a new
		// 1500 leaves both unchanged. An unknown level config adds 0 stars, so the stored count
		// remains.
		levelProgress.MaxScores = Mathf.Max(levelProgress.MaxScores, score);
		levelProgress.state = LevelStatus.Completed;
		int? stars = GetStars(campaign, levelIndex, levelProgress.MaxScores);
		levelProgress.stars = Mathf.Max(levelProgress.stars ?? 0, stars ?? 0);
		// The first completion time is kept; replays don't change it.
		if (levelProgress.completionTime == 0)
		{
			levelProgress.completionTime = Utils.GetUnixTime();
		}
		// The completed level is also marked unlocked, which raises maxUnlockedLevelIndex to it if
		// lower.
		Unlock(campaignProgress, levelIndex);

		CampaignLevelIndex next = CampaignLevelIndex.GetNextLevelConfig(campaign, levelIndex);
		// A next level that has requirements is left as it is.
		if (next != null && GetRequirements(next.campaign, next.levelIndex).IsEmpty())
		{
			Unlock(The.progress.GetCampaignProgress(next.campaign), next.levelIndex);
		}
		// No next level, or a next level in another campaign, means this was the campaign's last
		// level.
		if ((next == null || next.campaign != campaign) && The.paymentService != null)
		{
			The.paymentService.ReportCampaignCompleted(campaign);
		}
		// Saved to the server here, while key and artifact changes only call Saves.SaveProgress.
		Saves.SaveProgressToServer();
	}

	public static void UnlockLevel(Campaign campaign, int levelIndex)
	{
		Unlock(The.progress.GetCampaignProgress(campaign), levelIndex);
	}

	public static void AddKey(Campaign campaign, int levelIndex)
	{
		AddKeys(1, campaign, levelIndex);
	}

	public static void AddKeys(int amount, Campaign campaign, int levelIndex)
	{
		The.progress.GetCampaignProgress(campaign).AddKeys(levelIndex, amount);
		Saves.SaveProgress();
	}

	public static int GetKeys(Campaign campaign, int levelIndex)
	{
		LevelProgress levelProgress = Find(campaign, levelIndex);
		return levelProgress != null ? levelProgress.Keys : 0;
	}

	public static int GetRemainingKeys(Campaign campaign, int levelIndex)
	{
		// Clamped at 0, so a level needing 3 keys with 5 collected reports 0 rather than -2.
		return Mathf.Max(0, GetRequirements(campaign, levelIndex).GetKeys() - GetKeys(campaign, levelIndex));
	}

	/// <summary>
	/// Picks the highest unlocked level by campaign enum value, then by index, ignoring indices
	/// outside 1 to the campaign's level count. With nothing unlocked it falls back to level 1 of
	/// the campaign GetNextCampaign gives after None. Only a missing progress gives null.
	/// </summary>
	public static CampaignLevelIndex GetMaxUnlockedLevelAndCampaign()
	{
		if (The.progress == null)
		{
			return null;
		}
		CampaignLevelIndex result = null;
		foreach (var campaignProgress in The.progress.ProgressByCampaign)
		{
			foreach (var levelProgress in campaignProgress.Value.levelProgress)
			{
				if (levelProgress.Value != null && levelProgress.Value.IsUnlocked() && levelProgress.Key > 0 && levelProgress.Key <= The.campaigns.GetLevelCount(campaignProgress.Key)
					&& (result == null || campaignProgress.Key > result.campaign || (campaignProgress.Key == result.campaign && levelProgress.Key > result.levelIndex)))
				{
					result = CampaignLevelIndex.ConstructCorrectLevelIndex(campaignProgress.Key, levelProgress.Key);
				}
			}
		}
		return result ?? CampaignLevelIndex.ConstructCorrectLevelIndex(The.campaignSetup.GetNextCampaign(Campaign.None), 1);
	}

	public static Campaign GetMaxUnlockedCampaign()
	{
		CampaignLevelIndex max = GetMaxUnlockedLevelAndCampaign();
		return max != null ? max.campaign : The.campaignSetup.GetNextCampaign(Campaign.None);
	}

	/// <summary>
	/// If the highest unlocked level is already completed, moves on to the following level even if
	/// it is still locked. After the last level it stays on the maximum.
	/// </summary>
	public static CampaignLevelIndex GetCurrentLevelAndCampaign()
	{
		CampaignLevelIndex max = GetMaxUnlockedLevelAndCampaign();
		if (max == null || !IsLevelCompleted(max))
		{
			return max;
		}
		return CampaignLevelIndex.GetNextLevelConfig(max.campaign, max.levelIndex) ?? max;
	}

	public static LevelConfigAbstract GetNextUnlockedLevel()
	{
		CampaignLevelIndex current = GetCurrentLevelAndCampaign();
		// A locked following level falls back to the highest unlocked one.
		if (current != null && !IsUnlocked(current.campaign, current.levelIndex))
		{
			current = GetMaxUnlockedLevelAndCampaign();
		}
		return GetLevelConfig(current);
	}

	/// <summary>
	/// Walks campaigns in enum order and levels from 1. Returns the first unlocked level with fewer
	/// than 3 stars, or null when every unlocked level has 3.
	/// </summary>
	public static CampaignLevelIndex GetMinIncompleteUnlockedLevelAndCampaign()
	{
		foreach (Campaign campaign in Enum.GetValues(typeof(Campaign)))
		{
			for (int i = 1; i <= The.campaigns.GetLevelCount(campaign); i++)
			{
				if (IsUnlocked(campaign, i) && Stars(campaign, i) < 3)
				{
					return CampaignLevelIndex.ConstructCorrectLevelIndex(campaign, i);
				}
			}
		}
		return null;
	}

	public static bool CanSkipMap(LevelConfigAbstract nextUnlockedLevel)
	{
		// True only while no level at all has been completed.
		return nextUnlockedLevel != null && GetTotalCompletedLevelsCount(The.progress) == 0;
	}

	public static void StartMaxCampaign()
	{
		The.scenesLogic.LoadWorldMapScene(GetMaxUnlockedCampaign());
	}

	public static bool IsLevelCompleted(CampaignLevelIndex level)
	{
		return level != null && IsCompleted(level.campaign, level.levelIndex);
	}

	public static bool IsLevelCompleted(LevelConfigAbstract level)
	{
		return level != null && IsCompleted(level.Campaign, level.Index);
	}

	public static bool IsLevelUnlocked(LevelConfigAbstract level)
	{
		return IsUnlocked(level.Campaign, level.Index);
	}

	public static bool IsLevelCurrent(LevelConfigAbstract level)
	{
		CampaignLevelIndex current = GetCurrentLevelAndCampaign();
		return current != null && current.campaign == level.Campaign && current.levelIndex == level.Index;
	}

	public static bool IsLevelWithRequirements(LevelConfigAbstract level)
	{
		return !level.GetRequirements().IsEmpty();
	}

	/// <summary>
	/// Without requirements a level is Unlocked or Locked. With requirements it is
	/// RequirementsMetUnlocked once unlocked, otherwise RequirementsMet or RequirementsNotMet as
	/// Fits decides.
	/// </summary>
	public static UnlockState GetLevelUnlockState(LevelConfigAbstract level)
	{
		bool unlocked = IsLevelUnlocked(level);
		LevelRequirements requirements = level.GetRequirements();
		if (requirements.IsEmpty())
		{
			return unlocked ? UnlockState.Unlocked : UnlockState.Locked;
		}
		if (unlocked)
		{
			return UnlockState.RequirementsMetUnlocked;
		}
		return requirements.Fits(level) ? UnlockState.RequirementsMet : UnlockState.RequirementsNotMet;
	}

	public static bool IsCampaignUnlocked(Campaign campaign)
	{
		// A campaign counts as unlocked once its level 1 is.
		return IsUnlocked(campaign, 1);
	}

	public static bool IsCampaignCompleted(Campaign campaign)
	{
		int count = The.campaigns.GetLevelCount(campaign);
		for (int i = 1; i <= count; i++)
		{
			if (!IsCompleted(campaign, i))
			{
				return false;
			}
		}
		// A campaign with no levels is never completed.
		return count > 0;
	}

	public static bool IsGameCompleted()
	{
		// Campaigns without levels are skipped; if no campaign has levels, the game is not
		// completed.
		bool any = false;
		foreach (Campaign campaign in Enum.GetValues(typeof(Campaign)))
		{
			if (The.campaigns.GetLevelCount(campaign) > 0)
			{
				if (!IsCampaignCompleted(campaign))
				{
					return false;
				}
				any = true;
			}
		}
		return any;
	}

	public static UnlockState GetCampaignUnlockState(Campaign campaign)
	{
		if (IsCampaignUnlocked(campaign))
		{
			return UnlockState.Unlocked;
		}
		// Any prerequisite campaign not yet completed makes it Locked, before its own requirements
		// are checked.
		foreach (Campaign previous in The.campaignSetup.GetCampaignRequirements(campaign))
		{
			if (!IsCampaignCompleted(previous))
			{
				return UnlockState.Locked;
			}
		}
		return The.campaignSetup.GetRequirements(campaign).Fits(campaign) ? UnlockState.RequirementsMet : UnlockState.RequirementsNotMet;
	}

	public static bool IsCampaignRequirementsNotMet(Campaign campaign)
	{
		return GetCampaignUnlockState(campaign) == UnlockState.RequirementsNotMet;
	}

	public static int GetTotalStars()
	{
		if (The.progress == null)
		{
			return 0;
		}
		// Bonus stars are added on top of the stars earned in levels.
		int stars = The.progress.bonusStars;
		foreach (Campaign campaign in The.progress.ProgressByCampaign.Keys)
		{
			stars += GetStarsInCampaign(campaign);
		}
		return stars;
	}

	public static int GetStarsInCampaign(Campaign campaign)
	{
		CampaignProgress campaignProgress;
		int stars = 0;
		if (The.progress != null && The.progress.ProgressByCampaign.TryGetValue(campaign, out campaignProgress) && campaignProgress != null)
		{
			// Only levels with an entry are visited, and Stars gives 0 for those not completed.
			foreach (int levelIndex in campaignProgress.levelProgress.Keys)
			{
				stars += Stars(campaign, levelIndex);
			}
		}
		return stars;
	}

	public static int GetTotalStarsInCampaign(Campaign campaign)
	{
		// The maximum possible, 3 per level: a 20-level campaign allows 60.
		return 3 * The.campaigns.GetLevelCount(campaign);
	}

	public static int GetLevelScores(Campaign campaign, int levelIndex)
	{
		LevelProgress levelProgress = Find(campaign, levelIndex);
		return levelProgress != null ? levelProgress.MaxScores : 0;
	}

	public static LevelProgress GetLevelProgress(Campaign campaign, int levelIndex)
	{
		// The fallback is a new object that isn't stored in the progress, so changes made to it
		// are lost.
		return Find(campaign, levelIndex) ?? new LevelProgress();
	}

	public static CampaignProgress GetCampaignProgress(Campaign campaign)
	{
		return The.progress.GetCampaignProgress(campaign);
	}

	public static int GetScore(FriendInfo friendInfo, LevelConfigAbstract level)
	{
		if (friendInfo == null || level == null)
		{
			return 0;
		}
		// The player's own score comes from local progress. A friend's comes from the friend's
		// response data, and any missing part gives 0.
		if (friendInfo.uid == Auth.GetClientUid())
		{
			return GetLevelScores(level.Campaign, level.Index);
		}
		CampaignInfo campaignInfo;
		int score = 0;
		if (friendInfo.friendInfoResponse != null && friendInfo.friendInfoResponse.campaigns != null && friendInfo.friendInfoResponse.campaigns.levels != null
			&& friendInfo.friendInfoResponse.campaigns.levels.TryGetValue(level.Campaign, out campaignInfo) && campaignInfo != null && campaignInfo.levelScores != null)
		{
			campaignInfo.levelScores.TryGetValue(level.Index, out score);
		}
		return score;
	}

	public static long GetLeaderboardScore()
	{
		return The.levelAbstract != null ? GetLevelScores(The.levelAbstract.Campaign, The.levelAbstract.Index) : 0;
	}

	public static long GetCurrentScore()
	{
		return The.gameLogicAbstract != null ? (int)The.gameLogicAbstract.score : 0;
	}

	public static void AddArtifact(ArtifactKind kind)
	{
		Artifact artifact = GetArtifact(kind);
		// A permanent artifact (expires 0) levels up. Otherwise, including when only a timed one
		// is active, a new permanent entry with the default level is added.
		if (artifact != null && artifact.expires == 0)
		{
			artifact.Level++;
		}
		else
		{
			The.progress.Artifacts.Add(new Artifact { kind = kind });
		}
		Saves.SaveProgress();
	}

	public static void AddArtifact(ArtifactKind kind, int durationSeconds, int level)
	{
		// The 1000L keeps the product in long: 3,000,000 seconds is 3,000,000,000 ms, beyond int
		// range.
		The.progress.Artifacts.Add(new Artifact { kind = kind, Level = level, expires = Utils.UnixTimeMillis() + durationSeconds * 1000L });
		Saves.SaveProgress();
	}

	public static void RemoveAllArtifacts(ArtifactKind kind)
	{
		// Drops timed and permanent entries of this kind alike, along with any null entries.
		The.progress.Artifacts.RemoveAll(artifact => artifact == null || artifact.kind == kind);
		Saves.SaveProgress();
	}

	public static Artifact GetArtifact(ArtifactKind kind)
	{
		if (The.progress == null || The.progress.Artifacts == null)
		{
			return null;
		}
		// Returns the first matching, unexpired entry in list order; expired entries stay in the
		// list but are skipped.
		return The.progress.Artifacts.Find(artifact => artifact != null && artifact.kind == kind && !artifact.Expired());
	}

	public static bool HasArtifact(ArtifactKind kind)
	{
		return GetArtifact(kind) != null;
	}
}
