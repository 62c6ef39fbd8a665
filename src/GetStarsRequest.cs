/*
 * Describes the request to the game/getStars endpoint, whose JSON body carries only the "_t" type
 * tag; GetGetStarsRequest passes a new instance to Server.WrapRequest to produce the request to
 * send.
 */
using Boomlagoon.JSON;

public class GetStarsRequest : AbstractRequest
{

	public GetStarsRequest()
	{

	}

	// AUTO GENERATED MEMBER SERIALIZATION
	public new static GetStarsRequest Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static GetStarsRequest DeserializeJson(JsonObject source)
	{
		if (source == null) {
			return null;
		}

		var result = new GetStarsRequest();

		return result;
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("_t", "GetStarsRequest");

		return result;
	}

	public static AbstractRequest GetGetStarsRequest()
	{
		return Server.WrapRequest(new GetStarsRequest());
	}

	public override string url {
		get {
			return "game/getStars";
		}
	}

}
