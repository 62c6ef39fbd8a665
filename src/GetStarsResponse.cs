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
		var stars2 = source.GetObject("stars");
		if (stars2 != null) {
			result.stars = new Dictionary<Campaign,Dictionary<int,int>>();
			foreach (var pair in stars2) {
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
					int key2;
					int.TryParse(pairvalue.Key.TrimStart(new[]{'+'}), out key2);
					var value2 = (int)pairvalue.Value.Long;
					value.Add(key2, value2);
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
			var stars2 = new JsonObject();
			foreach (var pair in stars) {
				var pair2 = new JsonObject();
				foreach (var pairvalue in pair.Value) {
				pair2.Add(pairvalue.Key.ToString(), (long)pairvalue.Value);
				}
				stars2.Add(pair.Key.ToString(), pair2);
			}
			
			result.Add("stars", stars2);
		}

		return result;
	}

}
