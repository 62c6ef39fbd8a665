/*
 * Per-campaign progress parsed from JSON: the last level reached and a score per level index.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class CampaignInfo
{
	public int lastLevel;
	public Dictionary<int, int> levelScores = new Dictionary<int, int>();

	public static CampaignInfo DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		CampaignInfo result = new CampaignInfo();
		result.lastLevel = (int)source.GetLong("lastLevel");
		JsonObject scores = source.GetObject("levelScores");
		if (scores != null)
		{
			foreach (KeyValuePair<string, JSONValue> pair in scores)
			{
				int index;
				// A key that isn't an integer is stored under index 0.
				int.TryParse(pair.Key, out index);
				result.levelScores[index] = (int)pair.Value.Long;
			}
		}
		return result;
	}
}
