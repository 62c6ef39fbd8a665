/*
 * Describes a device-based authentication request sent to the fixed path "account/deviceauth".
 * SerializeJson writes a "_t" tag and every non-null field, partner and data first, and Serialize
 * returns that object as text.
 */
using Boomlagoon.JSON;


public class DeviceAuthRequest : AuthRequest
{
	public string partner;
	public string data;
	
	#region Constructors

	public DeviceAuthRequest()
	{
	}


	/// <summary>
	/// The default data is an empty string, not null, so SerializeJson still writes a "data" key
	/// for it.
	/// </summary>
	public DeviceAuthRequest( string anUid, string partner, string data = "" ) : base( anUid )
	{
		this.partner = partner;
		this.data = data;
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
		jsonObject.Add( "_t", "DeviceAuthRequest" );
		if( partner != null )
			jsonObject.Add( "partner", partner );
		if( data != null )
			jsonObject.Add( "data", data );
		if( uid != null )
			jsonObject.Add( "uid", uid );
		if( email != null )
			jsonObject.Add( "email", email );
		if( password != null )
			jsonObject.Add( "password", password );
		if( game != null )
			jsonObject.Add( "game", game );
		if( version != null )
			jsonObject.Add( "version", version );
		return jsonObject;
	}

	#endregion

	public override string url
	{
		get
		{
			return "account/deviceauth";
		}
	}
}
