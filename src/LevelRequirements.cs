/*
 * Describes what opens a level: a ruby balance, a wait in hours after the previous level was
 * completed, a key count or a total star count, with JSON read and write. Fits is the main check:
 * a requirement with none of these set always passes, and otherwise meeting any one set
 * requirement is enough. The checks read live game state through ProgressLogic, Wealth and
 * Utils.GetUnixTime, so their results change as the player progresses.
 */
using System;
using Boomlagoon.JSON;
using System.Security.Cryptography;

[Serializable]
public class LevelRequirements {

	public int ruby;

	public int hours;

	public int keys;

	public int stars;

	public LevelRequirements()
	{

	}

	// AUTO GENERATED MEMBER SERIALIZATION
	public static LevelRequirements Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static LevelRequirements DeserializeJson(JsonObject source)
	{
		if (source == null) {
			return null;
		}

		var result = new LevelRequirements();
		result.ruby = (int)source.GetLong("ruby");
		result.hours = (int)source.GetLong("hours");
		result.keys = (int)source.GetLong("keys");
		result.stars = (int)source.GetLong("stars");


		return result;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		if (ruby != 0) {
			result.Add("ruby", (long)ruby);
		}

		if (hours != 0) {
			result.Add("hours", (long)hours);
		}

		if (keys != 0) {
			result.Add("keys", (long)keys);
		}

		if (stars != 0) {
			result.Add("stars", (long)stars);
		}


		return result;
	}

    public bool IsKeys()
    {
        return keys > 0;
    }

    public bool IsArtifact()
    {
        return false;
    }

    public ArtifactKind GetArtifact()
    {
        return ArtifactKind.None;
    }

    public bool IsFriends()
    {
		return false;
    }

    public int GetFriends()
    {
		return 0;
    }

    public int GetKeys()
    {
        return keys;
    }

    public bool IsRuby()
    {
        return ruby > 0;
    }

    public int GetRuby()
    {
        return ruby;
    }

	public bool IsStars()
	{
		return stars > 0;
	}

	public int GetStars()
	{
		return stars;
	}

    public bool IsTime()
    {
        return hours > 0;
    }

    /// <summary>
    /// Returns when the wait ends, the previous level's completionTime plus hours in seconds; e.g.
    /// hours 2 with completionTime 1000 gives 1000 + 7200 = 8200. Returns 0 when the previous level
    /// has no progress or no completion time.
    /// </summary>
    public long GetTime(Campaign campaign, int index)
    {
        var prev = CampaignLevelIndex.GetPrevLevelIndex(campaign, index);
        var prevProgress = ProgressLogic.GetLevelProgress(prev.campaign, prev.levelIndex);

        if (prevProgress == null || prevProgress.completionTime == 0)
            return 0;

        int seconds = hours * 60 * 60;
        return prevProgress.completionTime + seconds;
    }

    public bool IsVip()
    {
        return false;
    }

    /// <summary>
    /// Checks run in the order time, ruby, keys, stars and stop at the first that is both required
    /// and met.
    /// </summary>
    public bool Fits(Campaign campaign, int index)
    {
        if (IsEmpty())
        {
            return true;
        }

        if (IsTime() && FitsTime(campaign, index))
        {
            return true;
        }

        if (IsRuby() && FitsRuby())
        {
            return true;
        }

        if (IsKeys() && FitsKeys(campaign, index))
        {
            return true;
        }

        return IsStars() && FitsStars();
    }

    public bool Fits(LevelConfigAbstract level)
    {
        return Fits(level.Campaign, level.Index);
    }

    public bool Fits(Campaign campaign)
    {
        // Checks the campaign as if for level index 1.
        return Fits(campaign, 1);
    }

	public bool FitsStars()
	{
		return ProgressLogic.GetTotalStars() >= stars;
	}

    public bool FitsKeys(Campaign currentCampaign, int index)
    {
        // Compares the keys held for this specific campaign and level against the required count.
        return ProgressLogic.GetKeys(currentCampaign, index) >= GetKeys();
    }

    public bool FitsRuby()
    {
        return Wealth.Get(WealthType.RUBIES) >= GetRuby();
    }

    public bool FitsTime(Campaign campaign, int index)
    {
        var time = GetTime(campaign, index);
        // A time of 0 means no end time is known and fails the check; otherwise the current Unix
        // time must be strictly past it.
        return time != 0 && Utils.GetUnixTime() > time; 
    }

    public override string ToString()
	{
		return string.Format("Ruby: {0}, Hours: {1}, Keys: {2}, Stars: {3}", ruby, hours, keys, stars);
	}

    public bool IsEmpty()
    {
        return !IsRuby() && !IsTime() && !IsStars() && !IsKeys();
    }

    public bool FitsArtifact(Campaign campaign)
    {
		return false;
    }

    public bool FitsVip(Campaign campaign, int index)
    {
		return false;
    }

    public bool FitsFriends()
    {
		return false;
    }

    public bool IsEqual(LevelRequirements other)
    {
        // Compares all four fields; other must not be null.
        return ruby == other.ruby && keys == other.keys && stars == other.stars && hours == other.hours;
    }
}
