/*
 * Builds the request to game/levelConfigPatchNew, sending a game name, a patch number and a map
 * from an integer key to a list of integer versions. CreateRequest is the only path shown to the
 * private constructor that fills all three fields, and it wraps the result with Server.WrapRequest
 * without checking Auth.currentAuth first.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class LevelConfigPatchRequest : AbstractRequest
{

	public string game;
	public int patch;

	/// <summary>
	/// In JSON each key becomes a string property holding an array of the versions; e.g. an entry 5
	/// with versions 1 and 2 is written as "5": [1, 2].
	/// </summary>
	public Dictionary<int, List<int>> versions;

	public LevelConfigPatchRequest()
	{

	}

	LevelConfigPatchRequest(string game, Dictionary<int, List<int>> versions, int patch)
	{
		this.game = game;
		this.patch = patch;
		this.versions = versions;
	}

	// AUTO GENERATED MEMBER SERIALIZATION
	public new static LevelConfigPatchRequest Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static LevelConfigPatchRequest DeserializeJson(JsonObject source)
	{
		if (source == null) {
			return null;
		}

		var result = new LevelConfigPatchRequest();
		result.game = source.GetString("game");
		result.patch = (int)source.GetLong("patch");
		var versionsJson = source.GetObject("versions");
		if (versionsJson != null) {
			result.versions = new Dictionary<int,List<int>>();
			foreach (var pair in versionsJson) {
				int key;
				// A leading '+' is stripped; an unparseable key becomes 0, and a second such key
				// makes Add throw on the duplicate.
				int.TryParse(pair.Key.TrimStart(new[]{'+'}), out key);
				var value = new List<int>();
				foreach (var version in pair.Value.Array) {
					value.Add((int)version.Long);
				}
				
				result.versions.Add(key, value);
			}
		
		}

		

		return result;
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("_t", "LevelConfigPatchRequest");
		if (game != null) {
			result.Add("game", game);
		}

		// A zero patch and a null game or versions are left out of the output.
		if (patch != 0) {
			result.Add("patch", (long)patch);
		}

		if (versions != null) {
			var versionsJson = new JsonObject();
			foreach (var pair in versions) {
				var versionsArray = new JSONArray();
				foreach (var version in pair.Value) {
					versionsArray.Add((long)version);
				}
				versionsJson.Add(pair.Key.ToString(), versionsArray);
			}
			
			result.Add("versions", versionsJson);
		}


		return result;
	}

	public static AbstractRequest CreateRequest(string game, Dictionary<int, List<int>> versions, int patch)
	{
		return Server.WrapRequest(new LevelConfigPatchRequest(game, versions, patch));
	}

	public override string url {
		get {
			return "game/levelConfigPatchNew";
		}
	}

}
