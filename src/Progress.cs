using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class Progress : ProgressAbstract
{
	public static Progress Deserialize(string s)
	{
		return Progress.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
	}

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
		Boomlagoon.JSON.JsonObject __json33 = source.GetObject("Boosters");
		if (__json33 != null)
		{
			result.Boosters = new Dictionary<SpellKind, global::pint>();
			foreach (var pair in __json33)
			{
				SpellKind __key36 = SpellKind.None;
				try
				{
					// decode encoded non-ascii
					string s34 = Utils.DecodeEncodedNonAsciiCharacters(pair.Key);
					if (s34 != string.Empty)
						__key36 = (SpellKind)Enum.Parse(typeof(SpellKind), s34);
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogError("Enum parse error " + ex);
				}
				PintHelper.PushMemberName(__key36.ToString());
				global::pint __value38 = global::pint.Parse(pair.Value);
				PintHelper.PopMemberName();
				result.Boosters.Add(__key36, __value38);
			}
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("ProgressByCampaign");
		Boomlagoon.JSON.JsonObject __json39 = source.GetObject("ProgressByCampaign");
		if (__json39 != null)
		{
			result.ProgressByCampaign = new Dictionary<Campaign, CampaignProgress>();
			foreach (var pair in __json39)
			{
				Campaign __key42 = Campaign.None;
				try
				{
					// decode encoded non-ascii
					string s40 = Utils.DecodeEncodedNonAsciiCharacters(pair.Key);
					if (s40 != string.Empty)
						__key42 = (Campaign)Enum.Parse(typeof(Campaign), s40);
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogError("Enum parse error " + ex);
				}
				PintHelper.PushMemberName(__key42.ToString());
				CampaignProgress __value44 = CampaignProgress.DeserializeJson(pair.Value.Obj);
				PintHelper.PopMemberName();
				result.ProgressByCampaign.Add(__key42, __value44);
			}
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("Artifacts");
		Boomlagoon.JSON.JSONArray __json45 = source.GetArray("Artifacts");
		if (__json45 != null)
		{
			result.Artifacts = new List<Artifact>();
			foreach (var item in __json45)
			{
				Artifact __value48 = Artifact.DeserializeJson(item.Obj);
				result.Artifacts.Add(__value48);
			}
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("Challenges");
		Boomlagoon.JSON.JSONArray __json49 = source.GetArray("Challenges");
		if (__json49 != null)
		{
			result.Challenges = new List<Challenge>();
			foreach (var item in __json49)
			{
				Challenge __value52 = Challenge.DeserializeJson(item.Obj);
				result.Challenges.Add(__value52);
			}
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("RewardStatus");
		Boomlagoon.JSON.JsonObject __json54 = source.GetObject("RewardStatus");
		if (__json54 != null)
		{
			result.RewardStatus = new Dictionary<BonusKind, RewardsStatus>();
			foreach (var pair in __json54)
			{
				BonusKind __key57 = BonusKind.VipBonusRubies;
				try
				{
					// decode encoded non-ascii
					string s55 = Utils.DecodeEncodedNonAsciiCharacters(pair.Key);
					if (s55 != string.Empty)
						__key57 = (BonusKind)Enum.Parse(typeof(BonusKind), s55);
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogError("Enum parse error " + ex);
				}
				PintHelper.PushMemberName(__key57.ToString());
				RewardsStatus __value59 = RewardsStatus.DeserializeJson(pair.Value.Obj);
				PintHelper.PopMemberName();
				result.RewardStatus.Add(__key57, __value59);
			}
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("InvitedFriends");
		Boomlagoon.JSON.JsonObject __json61 = source.GetObject("InvitedFriends");
		if (__json61 != null)
		{
			result.InvitedFriends = new Dictionary<string, FriendInvitation>();
			foreach (var pair in __json61)
			{
				string __key64 = pair.Key;
				PintHelper.PushMemberName(__key64.ToString());
				FriendInvitation __value66 = FriendInvitation.DeserializeJson(pair.Value.Obj);
				PintHelper.PopMemberName();
				result.InvitedFriends.Add(__key64, __value66);
			}
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("bonusGold");
		result.bonusGold = (int)source.GetLong("bonusGold");
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("bonusStars");
		result.bonusStars = (int)source.GetLong("bonusStars");
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("mailbox");
		Boomlagoon.JSON.JsonObject __json70 = source.GetObject("mailbox");
		if (__json70 != null)
		{
			result.mailbox = Mailbox.DeserializeJson(__json70);
		}
		PintHelper.PopMemberName();
		result.OnDeserialized();
		return result;
	}

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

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
			JsonObject __json73 = new JsonObject();
			foreach (var pair in Boosters)
			{
				PintHelper.PushMemberName(pair.Key.ToString());
				__json73.Add(pair.Key.ToString(), pair.Value.EncryptForSave());
				PintHelper.PopMemberName();
			}
			jsonobj.Add("Boosters", __json73);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("ProgressByCampaign");
		if (ProgressByCampaign != null)
		{
			JsonObject __json74 = new JsonObject();
			foreach (var pair in ProgressByCampaign)
			{
				PintHelper.PushMemberName(pair.Key.ToString());
				if (pair.Value != null)
				{
					__json74.Add(pair.Key.ToString(), pair.Value.SerializeJson());
				}
				PintHelper.PopMemberName();
			}
			jsonobj.Add("ProgressByCampaign", __json74);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("Artifacts");
		if (Artifacts != null)
		{
			JSONArray __json75 = new JSONArray();
			foreach (var item in Artifacts)
			{
				if (item != null)
				{
					__json75.Add(item.SerializeJson());
				}
				else
				{
					__json75.Add(new JSONValue((JsonObject)null));
				}
			}
			jsonobj.Add("Artifacts", __json75);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("Challenges");
		if (Challenges != null)
		{
			JSONArray __json78 = new JSONArray();
			foreach (var item in Challenges)
			{
				if (item != null)
				{
					__json78.Add(item.SerializeJson());
				}
				else
				{
					__json78.Add(new JSONValue((JsonObject)null));
				}
			}
			jsonobj.Add("Challenges", __json78);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("RewardStatus");
		if (RewardStatus != null)
		{
			JsonObject __json79 = new JsonObject();
			foreach (var pair in RewardStatus)
			{
				PintHelper.PushMemberName(pair.Key.ToString());
				if (pair.Value != null)
				{
					__json79.Add(pair.Key.ToString(), pair.Value.SerializeJson());
				}
				PintHelper.PopMemberName();
			}
			jsonobj.Add("RewardStatus", __json79);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("InvitedFriends");
		if (InvitedFriends != null)
		{
			JsonObject __json82 = new JsonObject();
			foreach (var pair in InvitedFriends)
			{
				PintHelper.PushMemberName(pair.Key.ToString());
				if (pair.Value != null)
				{
					__json82.Add(pair.Key.ToString(), pair.Value.SerializeJson());
				}
				PintHelper.PopMemberName();
			}
			jsonobj.Add("InvitedFriends", __json82);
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

    public static Progress CreateDefaultSave()
    {
        Progress result = new Progress();
        ProgressLogic.SetupDefaultSave(result);

        return result;
    }
}
