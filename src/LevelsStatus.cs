/*
 * Holds level scores per campaign, each campaign with its own CampaignInfo. AddScore fills it in,
 * and DeserializeJson rebuilds it from a JSON object whose levels keys are Campaign names.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class LevelsStatus
{
	public Dictionary<Campaign, CampaignInfo> levels = new Dictionary<Campaign, CampaignInfo>();

	/// <summary>
	/// Creates the campaign entry and its score map on demand. A repeated level overwrites its
	/// score, while lastLevel only rises, so adding level 3 after level 7 keeps lastLevel at 7.
	/// </summary>
	public void AddScore(Campaign campaign, int level, int score)
	{
		CampaignInfo info;
		if (!levels.TryGetValue(campaign, out info))
		{
			info = new CampaignInfo();
			levels[campaign] = info;
		}
		if (info.levelScores == null)
		{
			info.levelScores = new Dictionary<int, int>();
		}
		info.levelScores[level] = score;
		if (level > info.lastLevel)
		{
			info.lastLevel = level;
		}
	}

	public static LevelsStatus DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		LevelsStatus result = new LevelsStatus();
		JsonObject levels = source.GetObject("levels");
		if (levels != null)
		{
			foreach (KeyValuePair<string, JSONValue> pair in levels)
			{
				try
				{
					// A key that is not a Campaign name makes Enum.Parse throw; it is logged and
					// skipped, and the other campaigns still load.
					result.levels[(Campaign)Enum.Parse(typeof(Campaign), pair.Key)] = CampaignInfo.DeserializeJson(pair.Value.Obj);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogError("Enum parse error " + e);
				}
			}
		}
		return result;
	}
}
