/*
 * Holds the server's answer to a level config patch request, a patch version and a list of
 * LevelConfigPatch entries, each read and written through LevelConfigPatch's own JSON methods.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class LevelConfigPatchResponse
{

	public int patchVersion;

	public List<LevelConfigPatch> levels;

	public LevelConfigPatchResponse()
	{

	}

	// AUTO GENERATED MEMBER SERIALIZATION
	public static LevelConfigPatchResponse Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static LevelConfigPatchResponse DeserializeJson(JsonObject source)
	{
		if (source == null) {
			return null;
		}

		var result = new LevelConfigPatchResponse();
		result.patchVersion = (int)source.GetLong("patchVersion");
		var levelsArray = source.GetArray("levels");
		if (levelsArray != null) {
			result.levels = new List<LevelConfigPatch>();
			foreach (var patch in levelsArray) {
				// Array elements are converted in order, so list positions match the array.
				var value = LevelConfigPatch.DeserializeJson(patch.Obj);
				result.levels.Add(value);
			}
		
		}

		

		return result;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("_t", "LevelConfigPatchResponse");
		if (patchVersion != 0) {
			result.Add("patchVersion", (long)patchVersion);
		}

		if (levels != null) {
			var levelsArray = new JSONArray();
			foreach (var patch in levels) {
				// A null entry is written as a JSON null rather than skipped, so array positions
				// still line up with the list.
				if (patch != null) {
				levelsArray.Add(patch.SerializeJson());
				} else {
				levelsArray.Add(new JSONValue((JsonObject) null));
				}
			}
			
			result.Add("levels", levelsArray);
		}


		return result;
	}

}
