/*
 * Reward state plus a timestamp, round-tripped through JSON with a "_t" type tag.
 */
using System;
using Boomlagoon.JSON;

public class RewardsStatus
{
	public RewardsState state;
	public long time;

	public static RewardsStatus GetEmpty()
	{
		return new RewardsStatus();
	}

	public bool IsReceived()
	{
		return state == RewardsState.Received;
	}

	public static RewardsStatus DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		RewardsStatus result = new RewardsStatus();
		try
		{
			// A missing or unknown state string is logged, and state keeps its enum default.
			result.state = (RewardsState)Enum.Parse(typeof(RewardsState), source.GetString("state"));
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogError("Enum parse error " + e);
		}
		result.time = source.GetLong("time");
		return result;
	}

	public JsonObject SerializeJson()
	{
		JsonObject result = new JsonObject();
		result.Add("_t", "RewardsStatus");
		result.Add("state", state.ToString());
		// A zero time is left out of the JSON.
		if (time != 0)
		{
			result.Add("time", time);
		}
		return result;
	}
}
