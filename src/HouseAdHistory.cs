using Boomlagoon.JSON;
using System.Collections.Generic;
using UnityEngine;

public class HouseAdHistory
{
	public Dictionary<string, HouseAppInfo> appsAdvertised = new Dictionary<string, HouseAppInfo>();
	
	
	public static HouseAdHistory Deserialize(string s){
		return DeserializeJson(JsonObject.Parse(s));
	}
	
	public static HouseAdHistory DeserializeJson(JsonObject source){

		if (source==null)
			return null;
		
		var obj = new HouseAdHistory();
		
		{
			var objArray = source.GetObject("appsAdvertised");
			if(objArray != null){
				obj.appsAdvertised = new Dictionary<string, HouseAppInfo>();
				foreach(KeyValuePair<string, JSONValue> elem in objArray){
					var key = elem.Key;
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
			var objArray = new JsonObject();
			foreach(var kvp in this.appsAdvertised){
				
				if(kvp.Value!=null){
					objArray.Add(kvp.Key.ToString(), kvp.Value.SerializeJson());
				}
			}
			obj.Add("appsAdvertised", objArray);
		}
		return obj;
		
	}
	
}
