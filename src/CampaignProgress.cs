/*
 * Holds a player's progress for a campaign as a map from level index to LevelProgress, plus a
 * highest-unlocked index, and converts it to and from JSON. Level entries are created lazily:
 * AddKeys and UnlockLevel insert a fresh LevelProgress the first time a level is touched, while
 * GetKeys and IsLevelUnlocked treat a missing level as zero keys or locked. Serialization hands
 * each entry to LevelProgress and brackets every member with PintHelper push and pop calls, which
 * stay paired in the same order on both read and write.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using System.Security.Cryptography;

public class CampaignProgress
{
	/// <summary>
	/// Maps level index to level progress.
	/// </summary>
	public Dictionary<int, LevelProgress> levelProgress = new Dictionary<int, LevelProgress>();
	public pint maxUnlockedLevelIndex = 0;


	public CampaignProgress()
	{
		
	}

	// AUTO GENERATED MEMBER SERIALIZATION
	public static CampaignProgress Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static CampaignProgress DeserializeJson(JsonObject source)
	{
		if (source == null) {
			return null;
		}

		CampaignProgress result = new CampaignProgress();
		PintHelper.PushMemberName("levelProgress");
		JsonObject levelProgressJson = source.GetObject("levelProgress");
		if (levelProgressJson != null) {
			// Replaced only when the JSON has this object; otherwise the empty dictionary from the
			// field initializer is kept, so the lazy-insert methods below still work on the
			// result.
			result.levelProgress = new Dictionary<int, LevelProgress>();
			foreach (KeyValuePair<string, JSONValue> pair in levelProgressJson) {
				int key;
				// A leading '+' is stripped before parsing; a key that fails to parse leaves key
				// at 0, and a second such key makes Add throw on the duplicate.
				int.TryParse(pair.Key.TrimStart(new[]{'+'}), out key);
				PintHelper.PushMemberName(key.ToString());
				LevelProgress value = LevelProgress.DeserializeJson(pair.Value.Obj);
				PintHelper.PopMemberName();
				result.levelProgress.Add(key, value);
			}
		
		}

		PintHelper.PopMemberName();
		PintHelper.PushMemberName("maxUnlockedLevelIndex");
		// Read with pint.Parse, the counterpart of the EncryptForSave call used when writing this
		// member.
		result.maxUnlockedLevelIndex = pint.Parse(source.GetValue("maxUnlockedLevelIndex"));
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
		// The type tag is written, but DeserializeJson never reads it.
		result.Add("_t", "CampaignProgress");
		PintHelper.PushMemberName("levelProgress");
		if (levelProgress != null) {
			JsonObject levelProgressJson = new JsonObject();
			foreach (var pair in levelProgress) {
				PintHelper.PushMemberName(pair.Key.ToString());
				// Null entries are dropped here, so they do not survive a round trip.
				if (pair.Value != null) {
					levelProgressJson.Add(pair.Key.ToString(), pair.Value.SerializeJson());
				} 
				PintHelper.PopMemberName();
			}
			
			result.Add("levelProgress", levelProgressJson);
		}

		PintHelper.PopMemberName();
		PintHelper.PushMemberName("maxUnlockedLevelIndex");
		result.Add("maxUnlockedLevelIndex", maxUnlockedLevelIndex.EncryptForSave());
		PintHelper.PopMemberName();

		return result;
	}

    public void AddKey(int level)
    {
	    AddKeys(level, 1);
    }
    
    public void AddKeys(int level, int amount)
    {
        LevelProgress levelProgress = null;
        // The first call for a level creates its entry; e.g. AddKeys(3, 2) on an empty map stores
        // level 3 with Keys 0 + 2 = 2.
        if (!this.levelProgress.ContainsKey(level))
        {
            levelProgress = new LevelProgress();
            this.levelProgress.Add(level, levelProgress);
        } else
        {
            levelProgress = this.levelProgress[level];
        }

        levelProgress.Keys += amount;
    }

    public int GetKeys(int level)
    {
        if (!levelProgress.ContainsKey(level))
        {
            return 0;
        }

        return this.levelProgress[level].Keys;
    }

    public bool IsLevelUnlocked(int level)
    {
        LevelProgress myLevelProgress = null;
        if (!this.levelProgress.TryGetValue(level, out myLevelProgress))
        {
            return false;
        }

        return myLevelProgress.IsUnlocked();
    }

    public void UnlockLevel(int level)
    {
        LevelProgress myLevelProgress = null;
        if (!this.levelProgress.TryGetValue(level, out myLevelProgress))
        {
            myLevelProgress = new LevelProgress();
            this.levelProgress.Add(level, myLevelProgress);
        }

        // LevelProgress.UnlockLevel leaves an already completed level as it is, so this never
        // downgrades one.
        myLevelProgress.UnlockLevel();
    }
}
