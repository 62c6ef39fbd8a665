/*
 * Stores level configs per campaign as 1-based lists, kept in ascending campaign order. Set pads a
 * list with nulls up to the given index, so a campaign's level count is its highest set index,
 * gaps included. Lookups return null outside 1..count, and GetAllLevels skips the gaps.
 */
using System.Collections.Generic;
using UnityEngine;

public class Campaigns
{
	private readonly SortedDictionary<Campaign, List<LevelConfigAbstract>> levels = new SortedDictionary<Campaign, List<LevelConfigAbstract>>();

	public void Clear()
	{
		levels.Clear();
	}

	public void Set(Campaign campaign, int index, LevelConfigAbstract level)
	{
		List<LevelConfigAbstract> list;
		if (!levels.TryGetValue(campaign, out list))
		{
			list = new List<LevelConfigAbstract>();
			levels.Add(campaign, list);
		}
		// Example: setting index 4 in an empty list adds four nulls, then replaces the fourth; an
		// index of 0 or below throws at list[index - 1].
		while (list.Count < index)
		{
			list.Add(null);
		}
		list[index - 1] = level;
	}

	public bool HasCampaign(Campaign campaign)
	{
		return levels.ContainsKey(campaign);
	}

	public int GetLevelCount(Campaign campaign)
	{
		List<LevelConfigAbstract> list;
		return levels.TryGetValue(campaign, out list) ? list.Count : 0;
	}

	public int GetMaxStarsInCampaign(Campaign campaign)
	{
		// Three stars per counted level, null gaps included.
		return 3 * GetLevelCount(campaign);
	}

	public LevelConfigAbstract GetLevelByIndex(Campaign campaign, int index, bool logMissing)
	{
		// Out-of-range indices and null gaps both yield null, and either is logged only when
		// logMissing is set.
		LevelConfigAbstract level = index >= 1 && index <= GetLevelCount(campaign) ? levels[campaign][index - 1] : null;
		if (level == null && logMissing)
		{
			Debug.LogError("No level " + index + " in campaign " + campaign);
		}
		return level;
	}

	public List<Campaign> GetCampaigns()
	{
		return new List<Campaign>(levels.Keys);
	}

	public List<LevelConfigAbstract> GetAllLevels()
	{
		List<LevelConfigAbstract> all = new List<LevelConfigAbstract>();
		foreach (List<LevelConfigAbstract> list in levels.Values)
		{
			all.AddRange(list.FindAll(level => level != null));
		}
		return all;
	}

	public Campaign GetMaxCampaignFromList(List<Campaign> campaigns)
	{
		Campaign max = Campaign.None;
		foreach (Campaign campaign in campaigns)
		{
			// Enum order decides the maximum; campaigns without stored levels are skipped, and
			// None is returned when none qualify.
			if (campaign > max && HasCampaign(campaign))
			{
				max = campaign;
			}
		}
		return max;
	}

	public Campaign GetMaxCampaignFromListWithLevels(Dictionary<Campaign, CampaignInfo> campaigns)
	{
		List<Campaign> withLevels = new List<Campaign>();
		foreach (KeyValuePair<Campaign, CampaignInfo> pair in campaigns)
		{
			// Only campaigns with some progress (lastLevel above 0) take part.
			if (pair.Value != null && pair.Value.lastLevel > 0)
			{
				withLevels.Add(pair.Key);
			}
		}
		return GetMaxCampaignFromList(withLevels);
	}
}
