/*
 * Holds a map from string keys to HouseAppInfo records and converts it to and from Boomlagoon
 * JSON, handing each entry to HouseAppInfo's own methods.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;
using UnityEngine;

public class HouseAdHistory
{
	/// <summary>
	/// Starts empty, so DeserializeJson leaves an empty map, not null, when the "appsAdvertised"
	/// key is missing.
	/// </summary>
	public Dictionary<string, HouseAppInfo> appsAdvertised = new Dictionary<string, HouseAppInfo>();
	
	
	public static HouseAdHistory Deserialize(string s){
		return DeserializeJson(JsonObject.Parse(s));
	}
	
	public static HouseAdHistory DeserializeJson(JsonObject source){

		if (source==null)
			return null;
		
		var obj = new HouseAdHistory();
		
		{
			var appsAdvertisedJson = source.GetObject("appsAdvertised");
			if(appsAdvertisedJson != null){
				obj.appsAdvertised = new Dictionary<string, HouseAppInfo>();
				foreach(KeyValuePair<string, JSONValue> elem in appsAdvertisedJson){
					var key = elem.Key;
					// If an entry's Obj is null, HouseAppInfo.DeserializeJson returns null and the
					// key is stored with a null value.
					HouseAppInfo value = HouseAppInfo.DeserializeJson(elem.Value.Obj);
					obj.appsAdvertised.Add(key, value);
				}
			}
		}
		
		return obj;
	}
	
	public string Serialize(){
		return SerializeJson().ToString();
	}
	
	public JsonObject SerializeJson(){
		
		var obj = new JsonObject();
		obj.Add("_t", "HouseAdHistory");
		
		if(this.appsAdvertised!=null){
			var appsAdvertisedJson = new JsonObject();
			foreach(var kvp in this.appsAdvertised){
				
				// Null entries are dropped here, so a key read back with a null value disappears
				// on the next round trip.
				if(kvp.Value!=null){
					appsAdvertisedJson.Add(kvp.Key.ToString(), kvp.Value.SerializeJson());
				}
			}
			obj.Add("appsAdvertised", appsAdvertisedJson);
		}
		return obj;
		
	}
	
}
