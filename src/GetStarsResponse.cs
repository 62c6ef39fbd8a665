/*
 * Holds the star counts returned by the server, grouped by campaign and then by level index, and
 * converts them to and from JSON. Campaign keys are read back through
 * Utils.DecodeEncodedNonAsciiCharacters and Enum.Parse, and level keys as integers.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class GetStarsResponse
{

	public Dictionary<Campaign, Dictionary<int, int>> stars;

	public GetStarsResponse()
	{

	}

	// AUTO GENERATED MEMBER SERIALIZATION
	public static GetStarsResponse Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static GetStarsResponse DeserializeJson(JsonObject source)
	{
		if (source == null) {
			return null;
		}

		var result = new GetStarsResponse();
		var starsJson = source.GetObject("stars");
		if (starsJson != null) {
			result.stars = new Dictionary<Campaign,Dictionary<int,int>>();
			foreach (var pair in starsJson) {
				// A key that is empty after decoding, or that Enum.Parse rejects (the error is
				// logged), stays Campaign.None; a second such key makes Add throw on the
				// duplicate.
				var key = Campaign.None;
				try {
					string strEnumAsString = Utils.DecodeEncodedNonAsciiCharacters(pair.Key);
					if(strEnumAsString != string.Empty)
					{
					key = (Campaign)(Enum.Parse(typeof(Campaign), strEnumAsString));
					}
				} catch (Exception e) {
					UnityEngine.Debug.LogError("Enum parse error " + e);
				}

				var value = new Dictionary<int,int>();
				foreach (var pairvalue in pair.Value.Obj) {
					int level;
					// A leading '+' is stripped; an unparseable level key becomes 0. Star values
					// are narrowed from long to int.
					int.TryParse(pairvalue.Key.TrimStart(new[]{'+'}), out level);
					value.Add(level, (int)pairvalue.Value.Long);
				}
				
				result.stars.Add(key, value);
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
		result.Add("_t", "GetStarsResponse");
		if (stars != null) {
			var starsJson = new JsonObject();
			foreach (var pair in stars) {
				var levelStarsJson = new JsonObject();
				foreach (var pairvalue in pair.Value) {
				levelStarsJson.Add(pairvalue.Key.ToString(), (long)pairvalue.Value);
				}
				// The campaign name is written with ToString directly, without the non-ASCII
				// encoding step that reading undoes.
				starsJson.Add(pair.Key.ToString(), levelStarsJson);
			}
			
			result.Add("stars", starsJson);
		}

		return result;
	}

}
