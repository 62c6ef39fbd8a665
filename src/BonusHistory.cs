/*
 * Records one bonus's use: when it was last used, how far a chain has progressed and whether a
 * one-time grant is allowed. Its JSON form omits default values.
 */
using System;
using Boomlagoon.JSON;

public class BonusHistory {
	public DateTime lastUsed = DateTime.MinValue;
	public int chainedUse;
	public bool oneTimeAllowed;

	public BonusHistory() {}

	public BonusHistory(DateTime lastUsed, int chainedUse) {
		this.lastUsed = lastUsed;
		this.chainedUse = chainedUse;
	}

	public static BonusHistory Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}
	
	public static BonusHistory DeserializeJson(JsonObject source) {
		if (source == null)
			return null;
		BonusHistory result = new BonusHistory();
		// A missing, empty or unparsable date leaves lastUsed at DateTime.MinValue; a bad format
		// is logged, not thrown.
		if (!string.IsNullOrEmpty(source.GetString("lastUsed"))) {
			try  {
				result.lastUsed = DateTime.Parse(source.GetString("lastUsed"));
			} catch (FormatException) {
				UnityEngine.Debug.Log("Wrong date format: " + source.GetString("lastUsed"));
			}
		}
		result.chainedUse = (int) source.GetLong("chainedUse");
		result.oneTimeAllowed = source.GetBoolean("oneTimeAllowed");
		return result;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		result.Add("_t", "BonusHistory");
		// MinValue equals default(DateTime), so an unused history writes no lastUsed field.
		if (lastUsed != default(DateTime)) result.Add("lastUsed", lastUsed.ToString());
		if (chainedUse != 0) result.Add("chainedUse", chainedUse);
		if (oneTimeAllowed) result.Add("oneTimeAllowed", oneTimeAllowed);
		return result;
	}
}
