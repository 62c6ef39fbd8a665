/*
 * Describes one server-side override of a level's moves and time, identified by campaign and level
 * number and stamped with a patch version, with JSON read and write.
 */
using System;
using Boomlagoon.JSON;

public class LevelConfigPatch
{

	public int level;
	public Campaign campaign;
	public int moves;
	public int time;
	public int patchVersion;

	public LevelConfigPatch()
	{

	}

	// AUTO GENERATED MEMBER SERIALIZATION
	public static LevelConfigPatch Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static LevelConfigPatch DeserializeJson(JsonObject source)
	{
		if (source == null) {
			return null;
		}

		var result = new LevelConfigPatch();
		result.level = (int)source.GetLong("level");
		result.campaign = Campaign.None;
		// A missing or empty campaign keeps Campaign.None; a name that Enum.Parse rejects is
		// logged and also falls back to None instead of failing the whole patch.
		try {
			string strEnumAsString = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("campaign"));
			if(strEnumAsString != string.Empty)
			{
			result.campaign = (Campaign)(Enum.Parse(typeof(Campaign), strEnumAsString));
			}
		} catch (Exception e) {
			UnityEngine.Debug.LogError("Enum parse error " + e);
		}

		result.moves = (int)source.GetLong("moves");
		result.time = (int)source.GetLong("time");
		result.patchVersion = (int)source.GetLong("patchVersion");


		return result;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("_t", "LevelConfigPatch");
		// Zero numeric fields are omitted; campaign is always written, encoded with
		// Utils.EncodeNonAsciiCharacters so the decode step on read reverses it.
		if (level != 0) {
			result.Add("level", (long)level);
		}

		result.Add("campaign", Utils.EncodeNonAsciiCharacters(campaign.ToString()));
		if (moves != 0) {
			result.Add("moves", (long)moves);
		}

		if (time != 0) {
			result.Add("time", (long)time);
		}

		if (patchVersion != 0) {
			result.Add("patchVersion", (long)patchVersion);
		}


		return result;
	}

}
