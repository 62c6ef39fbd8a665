/*
 * Builds the request that registers a push messaging client ID with the server at gcm/registerv3.
 * The constructor taking a client ID maps the running Unity platform to APPLEIOS, ANDROID or
 * UNKNOWN and copies the current static CloudMessagingType into type. CreateRequest returns null
 * when Auth.currentAuth is null; otherwise it wraps a new request with Server.WrapRequest.
 */
using Boomlagoon.JSON;

public class RegisterFCMRequest : AbstractRequest
{

	public string clientId;
	public string platform;
	public string type;

	public RegisterFCMRequest()
	{

	}

	public RegisterFCMRequest(string clientId)
	{
        this.clientId = clientId;

        switch (UnityEngine.Application.platform)
        {
            case UnityEngine.RuntimePlatform.IPhonePlayer:
                platform = "APPLEIOS";
                break;
            case UnityEngine.RuntimePlatform.Android:
                platform = "ANDROID";
                break;
            default:
                platform = "UNKNOWN";
                break;
        }

        // CloudMessagingType is a static field that can be reassigned and is read at construction
        // time, so a change affects only requests built afterward.
        type = CloudMessagingType;
	}

    public static string CloudMessagingType = "FCM";

	// AUTO GENERATED MEMBER SERIALIZATION
	public new static RegisterFCMRequest Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static RegisterFCMRequest DeserializeJson(JsonObject source)
	{
		if (source == null) {
			return null;
		}

		var result = new RegisterFCMRequest();
		result.clientId = source.GetString("clientId");
		result.platform = source.GetString("platform");
		result.type = source.GetString("type");


		return result;
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("_t", "RegisterFCMRequest");
		// Null fields are left out of the JSON.
		if (clientId != null) {
			result.Add("clientId", clientId);
		}

		if (platform != null) {
			result.Add("platform", platform);
		}

		if (type != null) {
			result.Add("type", type);
		}


		return result;
	}

	public static AbstractRequest CreateRequest(string clientId)
	{
		if (Auth.currentAuth == null)
			return null;
		
		return Server.WrapRequest(new RegisterFCMRequest(clientId));
	}

    public override string url {
		get {
			// Shares this path with RegisterGCMRequest; the type field tells the two apart.
			return "gcm/registerv3";
		}
	}

}
