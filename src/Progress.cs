/*
 * Converts the player's saved progress to and from JSON with the Boomlagoon parser.
 * DeserializeJson and SerializeJson walk the same members in the same order, and each member is
 * wrapped in a PintHelper push and pop of its name. Nested dictionary entries push their key as
 * well, so the name stack returns to where it started after each member. Booster counts are pint
 * values, encrypted on save and parsed on load. Campaign, artifact, challenge, reward, invitation
 * and mailbox objects delegate to their own DeserializeJson and SerializeJson. A fresh save comes
 * from CreateDefaultSave instead of deserialization.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class Progress : ProgressAbstract
{
	/// <summary>
	/// Parses the whole string and hands the root object to DeserializeJson.
	/// </summary>
	public static Progress Deserialize(string s)
	{
		return Progress.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
	}

	/// <summary>
	/// Returns null for a null root. A section missing from the JSON leaves that member as a new
	/// Progress has it, and OnDeserialized runs only after every member has been read.
	/// </summary>
	public static Progress DeserializeJson(Boomlagoon.JSON.JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		Progress result = new Progress();
		PintHelper.PushMemberName("SaveVersion");
		result.SaveVersion = (int)source.GetLong("SaveVersion");
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("Boosters");
		Boomlagoon.JSON.JsonObject boostersJson = source.GetObject("Boosters");
		if (boostersJson != null)
		{
			result.Boosters = new Dictionary<SpellKind, global::pint>();
			foreach (var pair in boostersJson)
			{
				// Keys are the enum names SerializeJson writes. An empty decoded key keeps None
				// silently, and a name Enum.Parse rejects logs the error and also keeps None. Two
				// such keys both become None, and the second Add then throws because
				// Dictionary.Add rejects duplicate keys.
				SpellKind key = SpellKind.None;
				try
				{
					// decode encoded non-ascii
					string keyText = Utils.DecodeEncodedNonAsciiCharacters(pair.Key);
					if (keyText != string.Empty)
						key = (SpellKind)Enum.Parse(typeof(SpellKind), keyText);
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogError("Enum parse error " + ex);
				}
				PintHelper.PushMemberName(key.ToString());
				// Reads the value that EncryptForSave produced in SerializeJson, with the key
				// pushed so the name stack identifies the entry.
				global::pint value = global::pint.Parse(pair.Value);
				PintHelper.PopMemberName();
				result.Boosters.Add(key, value);
			}
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("ProgressByCampaign");
		Boomlagoon.JSON.JsonObject progressByCampaignJson = source.GetObject("ProgressByCampaign");
		if (progressByCampaignJson != null)
		{
			result.ProgressByCampaign = new Dictionary<Campaign, CampaignProgress>();
			foreach (var pair in progressByCampaignJson)
			{
				// Same key fallback as Boosters, with Campaign.None as the default.
				Campaign key = Campaign.None;
				try
				{
					// decode encoded non-ascii
					string keyText = Utils.DecodeEncodedNonAsciiCharacters(pair.Key);
					if (keyText != string.Empty)
						key = (Campaign)Enum.Parse(typeof(Campaign), keyText);
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogError("Enum parse error " + ex);
				}
				PintHelper.PushMemberName(key.ToString());
				CampaignProgress value = CampaignProgress.DeserializeJson(pair.Value.Obj);
				PintHelper.PopMemberName();
				result.ProgressByCampaign.Add(key, value);
			}
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("Artifacts");
		Boomlagoon.JSON.JSONArray artifactsJson = source.GetArray("Artifacts");
		if (artifactsJson != null)
		{
			result.Artifacts = new List<Artifact>();
			foreach (var item in artifactsJson)
			{
				Artifact value = Artifact.DeserializeJson(item.Obj);
				result.Artifacts.Add(value);
			}
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("Challenges");
		Boomlagoon.JSON.JSONArray challengesJson = source.GetArray("Challenges");
		if (challengesJson != null)
		{
			result.Challenges = new List<Challenge>();
			foreach (var item in challengesJson)
			{
				Challenge value = Challenge.DeserializeJson(item.Obj);
				result.Challenges.Add(value);
			}
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("RewardStatus");
		Boomlagoon.JSON.JsonObject rewardStatusJson = source.GetObject("RewardStatus");
		if (rewardStatusJson != null)
		{
			result.RewardStatus = new Dictionary<BonusKind, RewardsStatus>();
			foreach (var pair in rewardStatusJson)
			{
				// Here the fallback key is BonusKind.VipBonusRubies, so an unreadable or empty key
				// lands on that entry.
				BonusKind key = BonusKind.VipBonusRubies;
				try
				{
					// decode encoded non-ascii
					string keyText = Utils.DecodeEncodedNonAsciiCharacters(pair.Key);
					if (keyText != string.Empty)
						key = (BonusKind)Enum.Parse(typeof(BonusKind), keyText);
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogError("Enum parse error " + ex);
				}
				PintHelper.PushMemberName(key.ToString());
				RewardsStatus value = RewardsStatus.DeserializeJson(pair.Value.Obj);
				PintHelper.PopMemberName();
				result.RewardStatus.Add(key, value);
			}
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("InvitedFriends");
		Boomlagoon.JSON.JsonObject invitedFriendsJson = source.GetObject("InvitedFriends");
		if (invitedFriendsJson != null)
		{
			result.InvitedFriends = new Dictionary<string, FriendInvitation>();
			foreach (var pair in invitedFriendsJson)
			{
				// Friend keys are plain strings, taken as they are with no decoding or enum
				// parsing.
				string key = pair.Key;
				PintHelper.PushMemberName(key);
				FriendInvitation value = FriendInvitation.DeserializeJson(pair.Value.Obj);
				PintHelper.PopMemberName();
				result.InvitedFriends.Add(key, value);
			}
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("bonusGold");
		// Stored as a long in JSON and narrowed to int on read.
		result.bonusGold = (int)source.GetLong("bonusGold");
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("bonusStars");
		result.bonusStars = (int)source.GetLong("bonusStars");
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("mailbox");
		Boomlagoon.JSON.JsonObject mailboxJson = source.GetObject("mailbox");
		if (mailboxJson != null)
		{
			// The mailbox is read from the object itself, not from a dictionary entry value.
			result.mailbox = Mailbox.DeserializeJson(mailboxJson);
		}
		PintHelper.PopMemberName();
		result.OnDeserialized();
		return result;
	}

    /// <summary>
    /// Returns SerializeJson as text.
    /// </summary>
    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

	/// <summary>
	/// Builds the JSON in the same member order that DeserializeJson reads it. Int fields equal to
	/// 0 and null collections are left out entirely.
	/// </summary>
	public Boomlagoon.JSON.JsonObject SerializeJson()
	{
		JsonObject jsonobj = new JsonObject();
		PintHelper.PushMemberName("SaveVersion");
		if (SaveVersion != 0)
		{
			jsonobj.Add("SaveVersion", (long)SaveVersion);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("Boosters");
		if (Boosters != null)
		{
			JsonObject boostersJson = new JsonObject();
			foreach (var pair in Boosters)
			{
				PintHelper.PushMemberName(pair.Key.ToString());
				// Enum keys are written with ToString, which is the name form DeserializeJson
				// parses back; values are written encrypted.
				boostersJson.Add(pair.Key.ToString(), pair.Value.EncryptForSave());
				PintHelper.PopMemberName();
			}
			jsonobj.Add("Boosters", boostersJson);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("ProgressByCampaign");
		if (ProgressByCampaign != null)
		{
			JsonObject progressByCampaignJson = new JsonObject();
			foreach (var pair in ProgressByCampaign)
			{
				PintHelper.PushMemberName(pair.Key.ToString());
				// Null dictionary values are dropped, so their keys are absent after a reload.
				if (pair.Value != null)
				{
					progressByCampaignJson.Add(pair.Key.ToString(), pair.Value.SerializeJson());
				}
				PintHelper.PopMemberName();
			}
			jsonobj.Add("ProgressByCampaign", progressByCampaignJson);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("Artifacts");
		if (Artifacts != null)
		{
			JSONArray artifactsJson = new JSONArray();
			foreach (var item in Artifacts)
			{
				if (item != null)
				{
					artifactsJson.Add(item.SerializeJson());
				}
				else
				{
					// Null list items are written as JSON null, so the other items keep their
					// positions.
					artifactsJson.Add(new JSONValue((JsonObject)null));
				}
			}
			jsonobj.Add("Artifacts", artifactsJson);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("Challenges");
		if (Challenges != null)
		{
			JSONArray challengesJson = new JSONArray();
			foreach (var item in Challenges)
			{
				if (item != null)
				{
					challengesJson.Add(item.SerializeJson());
				}
				else
				{
					challengesJson.Add(new JSONValue((JsonObject)null));
				}
			}
			jsonobj.Add("Challenges", challengesJson);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("RewardStatus");
		if (RewardStatus != null)
		{
			JsonObject rewardStatusJson = new JsonObject();
			foreach (var pair in RewardStatus)
			{
				PintHelper.PushMemberName(pair.Key.ToString());
				if (pair.Value != null)
				{
					rewardStatusJson.Add(pair.Key.ToString(), pair.Value.SerializeJson());
				}
				PintHelper.PopMemberName();
			}
			jsonobj.Add("RewardStatus", rewardStatusJson);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("InvitedFriends");
		if (InvitedFriends != null)
		{
			JsonObject invitedFriendsJson = new JsonObject();
			foreach (var pair in InvitedFriends)
			{
				PintHelper.PushMemberName(pair.Key.ToString());
				if (pair.Value != null)
				{
					invitedFriendsJson.Add(pair.Key.ToString(), pair.Value.SerializeJson());
				}
				PintHelper.PopMemberName();
			}
			jsonobj.Add("InvitedFriends", invitedFriendsJson);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("bonusGold");
		if (bonusGold != 0)
		{
			jsonobj.Add("bonusGold", (long)bonusGold);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("bonusStars");
		if (bonusStars != 0)
		{
			jsonobj.Add("bonusStars", (long)bonusStars);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("mailbox");
		if (mailbox != null)
		{
			jsonobj.Add("mailbox", mailbox.SerializeJson());
		}
		PintHelper.PopMemberName();
		return jsonobj;
	}

    /// <summary>
    /// Fills a new Progress through ProgressLogic.SetupDefaultSave instead of reading JSON.
    /// </summary>
    public static Progress CreateDefaultSave()
    {
        Progress result = new Progress();
        ProgressLogic.SetupDefaultSave(result);

        return result;
    }
}
