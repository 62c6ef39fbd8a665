/*
 * Describes one reward: a type and an amount, plus a booster kind or an artifact kind where the
 * type needs one, both None otherwise. Process hands the values to RewardHelper. The JSON form
 * writes every enum field as an encoded string and reads each back with its own default when it is
 * empty or does not parse.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

[Serializable]
public class Reward {
	public RewardType rewardType;
	public int amount;
	public SpellKind boosterType = SpellKind.None;
	public ArtifactKind artifactKind = ArtifactKind.None;

	public Reward() {
	}

	public Reward(RewardType rewardType, int amount) {
		this.rewardType = rewardType;
		this.amount = amount;
	}
	
	public Reward(RewardType rewardType, int amount, SpellKind boosterType) {
		this.rewardType = rewardType;
		this.amount = amount;
		this.boosterType = boosterType;
	}

	/// <summary>
	/// An artifact reward is always a single ITEM.
	/// </summary>
	public Reward(ArtifactKind artifactKind) {
		this.rewardType = RewardType.ITEM;
		this.amount = 1;
		this.artifactKind = artifactKind;
	}

	public void Process() {
		RewardHelper.Process(rewardType, amount, boosterType, artifactKind, amount);
	}

	public override string ToString() {
		// The middle part holds the booster or artifact kind only for those types; for example, 50
		// rubies gives "Reward-RUBIES(x50)".
		return string.Format("Reward-{0}({1}x{2})", rewardType, (rewardType == RewardType.BOOSTER ? boosterType+" ":string.Empty)+(rewardType == RewardType.ITEM ? artifactKind + " ":string.Empty), amount);
	}

	public static Reward Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static Reward DeserializeJson(JsonObject source) {
		if (source == null)
			return null;
		Reward result = new Reward();

		// Each enum is parsed in its own try block, so one bad value is logged and defaulted
		// without affecting the others.
		result.rewardType = RewardType.RUBIES; // Default
		try { 
			var str = Utils.DecodeEncodedNonAsciiCharacters (source.GetString ("rewardType"));
			if (str != string.Empty)
				result.rewardType = (RewardType )Enum.Parse (typeof(RewardType ), str);
		} catch (Exception e) { 
			Debug.LogError ("Enum parse error " + e);
		}
		result.amount = (int) source.GetLong("amount");

		result.boosterType = SpellKind.None; // Default
		try {
			var str = Utils.DecodeEncodedNonAsciiCharacters (source.GetString ("boosterType"));
			if (str != string.Empty)
				result.boosterType = (SpellKind )Enum.Parse (typeof(SpellKind ), str);
		} catch (Exception e) {
			Debug.LogError ("Enum parse error " + e);
		}

		result.artifactKind = ArtifactKind.None; // Default
		try {
			var str = Utils.DecodeEncodedNonAsciiCharacters (source.GetString ("artifactKind"));
			if (str != string.Empty)
				result.artifactKind = (ArtifactKind )Enum.Parse (typeof(ArtifactKind ), str);
		} catch (Exception e) {
			Debug.LogError ("Enum parse error " + e);
		}

		return result;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		result.Add("rewardType", Utils.EncodeNonAsciiCharacters(rewardType.ToString()));
		// Unlike the other message types, no "_t" tag is written, and amount is left out when it
		// is zero.
		if (amount != 0) result.Add("amount", amount);
		result.Add("boosterType", Utils.EncodeNonAsciiCharacters(boosterType.ToString()));
		result.Add("artifactKind", Utils.EncodeNonAsciiCharacters(artifactKind.ToString()));
		return result;
	}
}
