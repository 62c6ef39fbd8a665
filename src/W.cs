/*
 * Converts a record of a type string, an int balance and a long secondsTillNext to and from JSON.
 * DeserializeJson reads all three keys and then calls OnDeserialized, and SerializeJson writes the
 * "_t" tag followed by each field that is set.
 */
using System.Text;
using Boomlagoon.JSON;

public class W : RequestDecoder<W>
{
    public string type;
    public int balance;
    public long secondsTillNext;
    
	#region Constructors

	public W()
	{
	}

	#endregion

	#region Deserializers

	public static W Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}


	public static W DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		var result = new W();
		result.type = source.GetString("type");
		// balance is read as a long and narrowed to int; secondsTillNext stays a long.
		result.balance = (int)(source.GetLong("balance"));
        result.secondsTillNext = source.GetLong("secondsTillNext");
		result.OnDeserialized();
		return result;
	}

	#endregion

	#region Serializers

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}


	public JsonObject SerializeJson()
	{
		JsonObject jsonObject = new JsonObject();
		jsonObject.Add( "_t", "W" );
		if( type != null )
			jsonObject.Add( "type", type );
		// Zero values count as unset and are omitted, so a zero balance is written without a
		// "balance" key.
		if (balance != 0)
			jsonObject.Add( "balance", (long)( balance ));
        if (secondsTillNext != 0)
            jsonObject.Add("secondsTillNext", secondsTillNext);
		return jsonObject;
	}

	#endregion
}
