/*
 * Request for the player's wealth, sent to the relative path wealth/get.
 */
using Boomlagoon.JSON;

public class GetWealthRequest : AbstractRequest
{
	public override string url
	{
		get
		{
			return "wealth/get";
		}
	}

	public static GetWealthRequest DeserializeJson(JsonObject source)
	{
		// Any non-null source yields a fresh request; its contents are not read.
		return source == null ? null : new GetWealthRequest();
	}

	public static AbstractRequest CreateWealthRequest()
	{
		// Server.WrapRequest is applied before the request is handed back.
		return Server.WrapRequest(new GetWealthRequest());
	}
}
