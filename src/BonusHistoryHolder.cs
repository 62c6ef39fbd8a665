/*
 * Keeps BonusHistory records keyed by bonus id, and ChainedBonus.Process looks up its history
 * here. The dictionary is created lazily, on the first AddHistory call or when a "histories"
 * object is read.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class BonusHistoryHolder {
	public Dictionary<string, BonusHistory> histories;

	public BonusHistoryHolder() {
	}

	public void AddHistory(string name, BonusHistory history) {
		if (histories == null)
			histories = new Dictionary<string, BonusHistory>();
		// Indexer assignment replaces an existing entry for the same name instead of throwing.
		histories[name] = history;
	}

	public BonusHistory GetHistory(string name) {
		// Returns null both before any history was added and when the name is unknown.
		if (histories == null)
			return null;
		BonusHistory result;
		histories.TryGetValue(name, out result);
		return result;
	}

	public static BonusHistoryHolder Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}
	
	public static BonusHistoryHolder DeserializeJson(JsonObject source) {
		if (source == null)
			return null;
		BonusHistoryHolder result = new BonusHistoryHolder();
		JsonObject historiesObject = source.GetObject("histories");
		if (historiesObject != null) {
			result.histories = new Dictionary<string, BonusHistory>();
			foreach (KeyValuePair<string,JSONValue> entry in historiesObject) {
				string key = entry.Key;
				BonusHistory value = BonusHistory.DeserializeJson(entry.Value.Obj);
				result.histories.Add(key, value);
			}
		}
		return result;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		result.Add("_t", "BonusHistoryHolder");
		if (histories != null) {
			JsonObject historiesObject = new JsonObject();
			foreach (KeyValuePair<string, BonusHistory> entry in histories) {
				// Null histories are dropped on write, so they come back absent rather than null.
				if (entry.Value != null)
					historiesObject.Add(entry.Key.ToString(), entry.Value.SerializeJson());
			}
			result.Add("histories", historiesObject);
		}
		return result;
	}
}
