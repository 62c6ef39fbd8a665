/*
 * Builds an authentication request carrying a data string and a game name. It has no url override,
 * so the request path comes from AuthRequest; SerializeJson writes the "_t" tag plus every
 * non-null field.
 */
using Boomlagoon.JSON;


public class FbAuthRequest : AuthRequest
{
	public string data;
	
	#region Constructors

	public FbAuthRequest()
	{
	}


	public FbAuthRequest( string anUid, string authMethod, string data, string game) : base( anUid, authMethod)
	{
		this.data = data;
		// Set after the base constructor runs, so this value replaces any game the base assigned.
		this.game = game;
	}
	#endregion

	#region Serializers

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}


	public  JsonObject SerializeJson()
	{
		JsonObject jsonObject = new JsonObject();
		jsonObject.Add( "_t", "FbAuthRequest" );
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
}
