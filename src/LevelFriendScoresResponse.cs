/*
 * Holds friend scores for a level as a map from a string key to a score, read from and written to
 * a JSON object whose property names are those keys.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class LevelFriendScoresResponse
{

	public Dictionary<string, int> scores;

	public LevelFriendScoresResponse()
	{

	}

	// AUTO GENERATED MEMBER SERIALIZATION
	public static LevelFriendScoresResponse Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static LevelFriendScoresResponse DeserializeJson(JsonObject source)
	{
		if (source == null) {
			return null;
		}

		var result = new LevelFriendScoresResponse();
		var scoresObject = source.GetObject("scores");
		if (scoresObject != null) {
			result.scores = new Dictionary<string,int>();
			foreach (var pair in scoresObject) {
				var key = pair.Key;
				// Scores are read as long and narrowed to int. A missing scores object leaves the
				// map null rather than empty.
				var value = (int)pair.Value.Long;
				result.scores.Add(key, value);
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
		result.Add("_t", "LevelFriendScoresResponse");
		if (scores != null) {
			var scoresObject = new JsonObject();
			foreach (var pair in scores) {
				// Each score is widened to long on write, the inverse of the narrowing on read.
				scoresObject.Add(pair.Key.ToString(), (long)pair.Value);
			}
			
			result.Add("scores", scoresObject);
		}


		return result;
	}

}
