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
		var scores2 = source.GetObject("scores");
		if (scores2 != null) {
			result.scores = new Dictionary<string,int>();
			foreach (var pair in scores2) {
				var key = pair.Key;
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
			var scores2 = new JsonObject();
			foreach (var pair in scores) {
				scores2.Add(pair.Key.ToString(), (long)pair.Value);
			}
			
			result.Add("scores", scores2);
		}


		return result;
	}

}
