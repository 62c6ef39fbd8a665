/*
 * Records one level's state for a player: best score, failure count, keys, status, an optional
 * star count and a completion time, with JSON read and write. Status queries read only state,
 * except IsCompleted, which reads MaxScores. Every member is bracketed by PintHelper push and pop
 * calls on both read and write; stars is pushed twice in a nested pair, and each push keeps its
 * matching pop.
 */
using Boomlagoon.JSON;
using System;

public class LevelProgress
{
    public int MaxScores;
    public int TimesFailed;
    public int Keys;
    public LevelStatus state;

	/// <summary>
	/// Null means stars were never set; StarsInitialized reports this, and the value is written
	/// only when set.
	/// </summary>
	public int? stars;

	public long completionTime;

    public LevelProgress()
	{

	}

	/// <summary>
	/// State is left at its default value here.
	/// </summary>
	public LevelProgress(int maxScores, int stars)
	{
		MaxScores = maxScores;
		this.stars = stars;
	}

	// AUTO GENERATED MEMBER SERIALIZATION
	public static LevelProgress Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static LevelProgress DeserializeJson(JsonObject source)
	{
		if (source == null) {
			return null;
		}

		LevelProgress result = new LevelProgress();
		PintHelper.PushMemberName("MaxScores");
		result.MaxScores = (int) source.GetLong("MaxScores");
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("TimesFailed");
		result.TimesFailed = (int) source.GetLong("TimesFailed");
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("Keys");
		result.Keys = (int) source.GetLong("Keys");
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("state");
		// A missing or empty state keeps Unknown, which IsLocked treats as locked; a name that
		// Enum.Parse rejects is logged and also left as Unknown.
		result.state = LevelStatus.Unknown;
		try {
			string strEnumAsString = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("state"));
			if(strEnumAsString != string.Empty)
			{
			result.state = (LevelStatus)(Enum.Parse(typeof(LevelStatus), strEnumAsString));
			}
		} catch (Exception e) {
			UnityEngine.Debug.LogError("Enum parse error " + e);
		}

		PintHelper.PopMemberName();

		PintHelper.PushMemberName("stars");
		// Whether the key is present, not its value, decides between a number and null, so a
		// stored 0 stays distinct from never set.
		if (source.ContainsKey("stars")) {
			PintHelper.PushMemberName("stars");
			result.stars = (int) source.GetLong("stars");
			PintHelper.PopMemberName();
		} else
			result.stars = null;

		PintHelper.PopMemberName();

		PintHelper.PushMemberName("completionTime");
		result.completionTime = source.GetLong("completionTime");
		PintHelper.PopMemberName();

		return result;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		JsonObject result = new JsonObject();
		result.Add("_t", "LevelProgress");
		PintHelper.PushMemberName("MaxScores");
		if (MaxScores != 0)
		{
			result.Add("MaxScores", (long) MaxScores);
		}

		PintHelper.PopMemberName();
		PintHelper.PushMemberName("TimesFailed");
		if (TimesFailed != 0)
		{
			result.Add("TimesFailed", (long) TimesFailed);
		}

		PintHelper.PopMemberName();
		PintHelper.PushMemberName("Keys");
		if (Keys != 0)
		{
			result.Add("Keys", (long) Keys);
		}

		PintHelper.PopMemberName();
		PintHelper.PushMemberName("state");
		// State is always written, even when it holds the default value.
		result.Add("state", Utils.EncodeNonAsciiCharacters(state.ToString()));
		PintHelper.PopMemberName();

		PintHelper.PushMemberName("stars");
		if (stars != null) {
			PintHelper.PushMemberName("stars");
			result.Add("stars", (long) stars);

			PintHelper.PopMemberName();
		}

		PintHelper.PopMemberName();

		PintHelper.PushMemberName("completionTime");
		if (completionTime != 0) {
			result.Add("completionTime", completionTime);
		}

		PintHelper.PopMemberName();

		return result;
	}

	public bool StarsInitialized()
	{
		return stars.HasValue;
	}

    public bool IsUnlocked()
    {
		// Timeout counts as unlocked along with Unlocked and Completed; a state outside these and
		// Locked or Unknown makes both IsUnlocked and IsLocked return false.
		if (state == LevelStatus.Timeout || state == LevelStatus.Unlocked || state == LevelStatus.Completed)
			return true;
		else
			return false;
    }

    public bool IsLocked()
    {
		return state == LevelStatus.Locked || state == LevelStatus.Unknown;
    }

    public void UnlockLevel()
    {
		// A completed level is never moved back to Unlocked.
		if (state == LevelStatus.Completed)
			return;
		
		state = LevelStatus.Unlocked;
    }

    public bool IsCompleted()
    {
        // Judged by a positive best score, not by state.
        return MaxScores > 0;
    }
}
