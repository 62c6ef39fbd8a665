/*
 * Reads the inviter's uid from a JSON referral payload; a null source gives null.
 */
using Boomlagoon.JSON;

public class ReferralRequest : AbstractRequest
{
	public string inviterUid;

	public static ReferralRequest DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		return new ReferralRequest { inviterUid = source.GetString("inviterUid") };
	}
}
