/*
 * Server request carrying a referrer string to the campaign attribution endpoint. Serialize writes
 * a type tag and omits a null referrer, and CreateRequest wraps a new request through Server.
 */
using Boomlagoon.JSON;

public class CampaignAttributionRequest : AbstractRequest
{
	public string referrer;

	public override string url
	{
		get
		{
			return "account/campaignAttribution";
		}
	}

	public static CampaignAttributionRequest DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		return new CampaignAttributionRequest { referrer = source.GetString("referrer") };
	}

	public override string Serialize()
	{
		JsonObject result = new JsonObject();
		// The _t field names the request type in the JSON.
		result.Add("_t", "CampaignAttributionRequest");
		if (referrer != null)
			result.Add("referrer", referrer);
		return result.ToString();
	}

	public static AbstractRequest CreateRequest(string referrer)
	{
		return Server.WrapRequest(new CampaignAttributionRequest { referrer = referrer });
	}
}
