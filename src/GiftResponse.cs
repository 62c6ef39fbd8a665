/*
 * Converts a gift record between JSON and fields. DeserializeJson reads the strings and the date,
 * turns the "type" name back into a GiftType and then calls OnDeserialized. SerializeJson writes a
 * "_t" tag and each non-null or non-zero field, encoding the type name with the counterpart of the
 * decoder used on the way in.
 */
using System;
using System.Text;
using Boomlagoon.JSON;
using UnityEngine;

    public class GiftResponse :RequestDecoder<GiftResponse>
    {	
    	public string sender;	
	public string data;
	public string uid;	
	public GiftType type; //Enum	
	public string id;
	public long date;
        public GiftResponse () { }

        public static GiftResponse Deserialize(string s)
        {
            return DeserializeJson(JsonObject.Parse(s));
        }
        public static GiftResponse DeserializeJson(JsonObject source)
        {
            if (source == null)
                return null;

	    var instance = new GiftResponse ();
    	    instance.sender = source.GetString("sender");
	    instance.data = source.GetString("data");
	    instance.uid = source.GetString("uid");
	    // LIFE stays as the type when the decoded "type" string is empty or Enum.Parse throws, for
	    // example on a name that is no GiftType member. The error is only logged, so an instance
	    // is still returned.
	    instance.type = GiftType.LIFE; //Enum
            try 
	    {	
		var str = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("type"));	
		if(str != string.Empty)	
		    instance.type = (GiftType)Enum.Parse(typeof(GiftType),str);
	    } 
	    catch (Exception ex) 
	    {	
		Debug.LogError("Enum parse error " + ex);	
	    }	
	    instance.id = source.GetString("id");
	    instance.date = source.GetLong("date");
	    instance.OnDeserialized();		
	    return instance;
        }

	public override string Serialize()
	{
	    return SerializeJson().ToString();
	}

        public JsonObject SerializeJson(){
    	var result = new JsonObject();
	result.Add("_t", "GiftResponse");	
	if (sender != null)
	    result.Add("sender", sender);	
	if (data != null)
	    result.Add("data", data);	
	if (uid != null)
	    result.Add("uid", uid);	
	// The type is written every time, even when it is LIFE, while null strings and a zero date are
	// skipped.
	result.Add("type", Utils.EncodeNonAsciiCharacters(type.ToString())); //Enum	
	if (id != null)
	    result.Add("id", id);	
	// A date of 0 produces no "date" key at all.
	if (date!=0) //Long
	    result.Add("date", date);	
	return result;
        }

	public override string ToString()
	{
	    return "GiftResponse: " +	    
	    "sender: " + sender +	
	    "\ndata: " + data +    	    
	    "\nuid: " + uid +
    	    "\ntype: " + type + 
	    "\n id:" + id;
	}
    }
