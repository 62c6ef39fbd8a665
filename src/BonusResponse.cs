/*
 * Describes a granted bonus as sent to the client. BonusResponse carries the bonus and reward
 * types, an amount, an item or booster name and the login day, and DailyBonusConfig holds per-day
 * reward tables that turn into such responses. Bonus objects become responses through
 * GetAsBonusResponse, which takes the reward from the bonus. Both types read enum fields by
 * decoding a string and falling back to a default when it is empty or does not parse, and they
 * write JSON that skips default values.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class DailyBonusConfig : RequestDecoder<DailyBonusConfig> {
	/// <summary>
	/// amount, rewardType and name are parallel lists indexed by day.
	/// </summary>
	public List<int> amount;
	public List<RewardType> rewardType;
	public List<string> name;

	public DailyBonusConfig() {
	}

	public BonusResponse ToBonusResponse(int day) {
		// Only the length of amount is checked. With five amounts, days 0 to 4 are valid, and day
		// 5 logs an error and returns null. The other two lists must be at least as long.
		if (day < 0 || day >= amount.Count) {
			Debug.LogError("Day out of range: " + day + "Should be from 0 to " + amount.Count);
			return null;
		}
		BonusResponse response = new BonusResponse() { bonusType = BonusType.PER_DAY_CHAINED, day = day };
		response.rewardType = rewardType[day];
		response.amount = amount[day];
		response.name = name[day];
		return response;
	}

	public static DailyBonusConfig Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}
	
	public static DailyBonusConfig DeserializeJson(JsonObject source) {
		if (source == null)
			return null;
		DailyBonusConfig result = new DailyBonusConfig();
		JSONArray amountArray = source.GetArray("amount");
		if (amountArray != null) {
			result.amount = new List<int>();
			foreach (JSONValue value in amountArray) {
				int entry = (int) value.Long;
				result.amount.Add(entry);
			}
		}
		JSONArray rewardTypeArray = source.GetArray("rewardType");
		if (rewardTypeArray != null) {
			result.rewardType = new List<RewardType>();
			foreach (JSONValue value in rewardTypeArray) {
				// An empty string keeps RUBIES, and a parse failure is logged and also keeps
				// RUBIES, so every array element yields one entry.
				RewardType entry = RewardType.RUBIES; // Default
				try {
					var str = Utils.DecodeEncodedNonAsciiCharacters(value.Str);
					if (str != string.Empty)
						entry = (RewardType) Enum.Parse(typeof(RewardType), str);
				} catch (Exception e) { 
					Debug.LogError("Enum parse error " + e);
				}
				result.rewardType.Add(entry);
			}
		}
		JSONArray nameArray = source.GetArray("name");
		if (nameArray != null) {
			result.name = new List<string>();
			foreach (JSONValue value in nameArray) {
				string entry = value.Str;
				result.name.Add(entry);
			}
		}
		result.OnDeserialized();
		return result;
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		result.Add("_t", "DailyBonusConfig");
		if (amount != null) {
			JSONArray amountArray = new JSONArray();
			foreach (int value in amount) {
				amountArray.Add(value);
			}
			result.Add("amount", amountArray);
		}
		if (rewardType != null) {
			JSONArray rewardTypeArray = new JSONArray();
			foreach (RewardType value in rewardType) {
				rewardTypeArray.Add(value.ToString());
			}
			result.Add("rewardType", rewardTypeArray);
		}
		if (name != null) {
			JSONArray nameArray = new JSONArray();
			foreach (string value in name) {
				nameArray.Add(value.ToString());
			}
			result.Add("name", nameArray);
		}
		return result;
	}
}

public class BonusResponse : RequestDecoder<BonusResponse> {
	public BonusType bonusType;
	public RewardType rewardType;
	/** Не очень понятно, кому надо? */
	public bool completed;
	public int amount;
	public string name;
	/** Day of login bonus. */
	public int day;

	public DailyBonusConfig config;

	public BonusResponse(Bonus bonus, Reward reward) {
		amount = reward.amount;
		bonusType = bonus.bonusType;
		completed = true;
		rewardType = reward.rewardType;
		// Only items and boosters get a name, taken from the matching enum; other reward types
		// leave name null.
		switch (rewardType) {
		case RewardType.ITEM:
			name = reward.artifactKind.ToString();
			break;
		case RewardType.BOOSTER:
			name = reward.boosterType.ToString();
			break;
		}
	}

	public BonusResponse(Bonus bonus, Reward reward, int day) : this(bonus, reward) {
		this.day = day;
	}

	public BonusResponse() {}

	public override string ToString() {
		return string.Format("BonusType: {0}, RewardType: {1}, Completed: {2}, Amount: {3}, Name: {4}, Day: {5}", bonusType, rewardType, completed, amount, name, day);
	}

	public ArtifactKind GetArtifactKind() {
		if (rewardType != RewardType.ITEM)
			return ArtifactKind.None;
		// Parsing ignores case; a name that is not an ArtifactKind makes Enum.Parse throw.
		return (ArtifactKind) Enum.Parse(typeof(ArtifactKind), name, true /* ignoreCase */);
	}

	public SpellKind GetSpellKind() {
		if (rewardType != RewardType.BOOSTER)
			return SpellKind.None;
		return (SpellKind) Enum.Parse(typeof(SpellKind), name, true /* ignoreCase */);
	}

	public static BonusResponse GetAsBonusResponse(Bonus bonus) {
		Reward reward = bonus.GetReward();
		// A bonus without a single reward cannot be converted and throws; ChainedBonus is one,
		// since its GetReward() returns null.
		if (reward == null)
			throw new NotImplementedException("Bonus" + bonus.bonusId + " cannot be converted to BonusResponse");
		return new BonusResponse(bonus, reward);
	}

	public static BonusResponse GetAsBonusResponse(Bonus bonus, int day) {
		Reward reward = bonus.GetReward(day);
		// VipBonus returns null for any day and so throws here; OneTimeBonus throws from
		// GetReward(day) itself.
		if (reward == null)
			throw new NotImplementedException("Bonus" + bonus.bonusId + " cannot be converted to BonusResponse for day " + day);
		return new BonusResponse(bonus, reward, day);
	}

	public static BonusResponse Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static BonusResponse DeserializeJson(JsonObject source) {
		if (source == null)
			return null;
		BonusResponse result = new BonusResponse();

		// Defaults apply when the field is missing, empty or not a valid name: PER_DAY for the
		// bonus type and RUBIES for the reward type.
		result.bonusType = BonusType.PER_DAY; // Default
		try { 
			var str = Utils.DecodeEncodedNonAsciiCharacters (source.GetString ("bonusType"));
			if (str != string.Empty)
				result.bonusType = (BonusType )Enum.Parse (typeof(BonusType ), str);
		} catch (Exception e) { 
			Debug.LogError ("Enum parse error " + e);
		}
		result.rewardType = RewardType.RUBIES; // Default
		try { 
			var str = Utils.DecodeEncodedNonAsciiCharacters (source.GetString ("rewardType"));
			if (str != string.Empty)
				result.rewardType = (RewardType )Enum.Parse (typeof(RewardType ), str);
		} catch (Exception e) { 
			Debug.LogError ("Enum parse error " + e);
		}
		result.completed = source.GetBoolean("completed");
		result.amount = (int) source.GetLong("amount");
		result.name = source.GetString("name");
		result.day = (int) source.GetLong("day");
		JsonObject configObject = source.GetObject("config");
		// config stays null when the object is absent.
		if (configObject != null) {
			result.config = DailyBonusConfig.DeserializeJson(configObject);
		}
		result.OnDeserialized();
		return result;
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		result.Add("_t", "BonusResponse");
		// Both enum fields are always written, even at their defaults, after encoding non-ASCII
		// characters with the same Utils helper used for reading.
		result.Add("bonusType", Utils.EncodeNonAsciiCharacters(bonusType.ToString()));
		result.Add("rewardType", Utils.EncodeNonAsciiCharacters(rewardType.ToString()));
		// completed, amount, name, day and config are written only when they are not false, zero
		// or null.
		if (completed) result.Add("completed", completed);
		if (amount != 0) result.Add("amount", amount);
		if (name != null) result.Add("name", name);
		if (day != 0) result.Add("day", day);
		if (config != null) result.Add("config", config.SerializeJson());
		return result;
	}
}
