/*
 * Describes one payment record with link, status, type, source, a time value and an id, converting
 * it to and from JSON. DeserializeJson reads each key and then calls OnDeserialized; SerializeJson
 * writes the "_t" tag and only the fields that are set.
 */
using System;
using System.Text;
using Boomlagoon.JSON;

public class Payment : RequestDecoder<Payment>
{
	public string externalLink;
	public string status;
	public string type;
	public string source;
	public long time;
	public long id;

	#region Constructors

	public Payment()
	{
	}

	#endregion

	#region Deserializers

	public static Payment Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}


	public static Payment DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		Payment result = new Payment();
		result.externalLink = (source.GetString("externalLink"));
		result.status = source.GetString("status");
		result.type = source.GetString("type");
		result.source = source.GetString("source");
		// time and id are kept as long, so no narrowing happens here.
		result.time = (source.GetLong("time"));
		result.id =	(source.GetLong("id"));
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
		jsonObject.Add( "_t", "Payment" );
		if( externalLink != null )
			jsonObject.Add( "externalLink", externalLink );
		if( status != null )
			jsonObject.Add( "status", status );
		if( type != null )
			jsonObject.Add( "type", type );
		if( source != null )
			jsonObject.Add( "source", source );
		// Zero time or id counts as unset and is omitted; a payment whose id is 0 serializes
		// without an "id" key.
		if( time != 0 )
			jsonObject.Add( "time", time );
		if( id != 0 )
			jsonObject.Add( "id", id );
		return jsonObject;
	}

	#endregion

	/// <summary>
	/// Lists all six fields in declaration order for logging.
	/// </summary>
	public override string ToString()
	{
		return string.Format( 
			@"ExternalLink: {0}, Status: {1}, Type: {2}, Source: {3}, Time: {4}, ID: {5}",
			externalLink, status, type, source, time, id);
	}
}
