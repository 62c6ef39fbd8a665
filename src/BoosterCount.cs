/*
 * Converts a spell kind and count pair to and from JSON objects. Deserialize parses text and hands
 * the object to DeserializeJson, and Serialize stringifies what SerializeJson builds. The spell
 * kind travels as its enum name, passed through the Utils encode and decode helpers.
 */
using UnityEngine;
using System;
using Boomlagoon.JSON;

[Serializable]
public class BoosterCount {

	public SpellKind spellKind;
	public int count;

	public BoosterCount(){}

	public static BoosterCount Deserialize(String s) {
		return DeserializeJson(JsonObject.Parse(s));
	}


	public static BoosterCount DeserializeJson(JsonObject source) {
		if (source == null) return null;

		var record = new BoosterCount();

		record.spellKind = SpellKind.None;
		try
		{
			var decodedSpellKind = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("spellKind"));
			// An empty decoded name, or a parse failure logged below, leaves spellKind at None.
			if (decodedSpellKind != string.Empty)
				record.spellKind = (SpellKind)Enum.Parse(typeof(SpellKind), decodedSpellKind);
		}
		catch(Exception ex)
		{
			Debug.LogError("Enum parse error " + ex);
		}

		record.count = (int)source.GetLong("count");

		return record;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		JsonObject res = new JsonObject();

		res.Add("spellKind", Utils.EncodeNonAsciiCharacters(spellKind.ToString()));
		// A zero count is left out, so the output then carries only spellKind.
		if (count != 0){ 
			res.Add("count", count);
		}

		return res;
	}
}
