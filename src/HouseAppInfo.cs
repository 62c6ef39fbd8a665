/*
 * Describes one entry of a HouseAdHistory map: a package name, a received flag and an integer
 * reward, written to JSON only for fields that hold non-default values.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class HouseAppInfo
{
	public string packageName;
	public bool rewardReceived;
	public int reward;
	
	public static HouseAppInfo Deserialize(string s){
		return DeserializeJson(JsonObject.Parse(s));
	}
		
	public static HouseAppInfo DeserializeJson(JsonObject source){
			
		if(source==null) return null;
		// The long read for reward is cast to int without a range check, so in the default
		// unchecked context 4294967297 becomes 1.
		return new HouseAppInfo {
			
			packageName = source.GetString("packageName"),
			rewardReceived = source.GetBoolean("rewardReceived"),
			reward = (int)source.GetLong("reward"),
			
		};
	}
	
	public string Serialize(){
		return SerializeJson().ToString();
	}
	
	public JsonObject SerializeJson(){
		
		var obj = new JsonObject();
		obj.Add("_t", "HouseAppInfo");
		
		if(this.packageName!=null){
			obj.Add("packageName", this.packageName);
		}

		// False and zero are left out of the output, so a reader sees those keys as absent rather
		// than set.
		if(this.rewardReceived != default(bool)){
			obj.Add("rewardReceived", this.rewardReceived);
		}

		if(this.reward != default(int)){
			obj.Add("reward", (long)this.reward);
		}
		return obj;
	}
	
}
