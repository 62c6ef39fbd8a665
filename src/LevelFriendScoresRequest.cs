/*
 * Builds the request to integration/friendsScores for one level of one campaign. CreateRequest
 * returns null when Auth.currentAuth is null, so callers must handle a missing request; otherwise
 * it turns the campaign enum into its name and wraps the request with Server.WrapRequest.
 */
using Boomlagoon.JSON;

public class LevelFriendScoresRequest : AbstractRequest
{

	/// <summary>
	/// Held as the enum name string produced by Campaign.ToString in CreateRequest.
	/// </summary>
	public string campaign;
	public int level;

	public LevelFriendScoresRequest()
	{

	}

	LevelFriendScoresRequest(string campaign, int level)
	{
		this.campaign = campaign;
		this.level = level;
	}

	// AUTO GENERATED MEMBER SERIALIZATION
	public new static LevelFriendScoresRequest Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static LevelFriendScoresRequest DeserializeJson(JsonObject source)
	{
		if (source == null) {
			return null;
		}

		var result = new LevelFriendScoresRequest();
		result.campaign = source.GetString("campaign");
		result.level = (int)source.GetLong("level");


		return result;
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("_t", "LevelFriendScoresRequest");
		if (campaign != null) {
			result.Add("campaign", campaign);
		}

		// A zero level and a null campaign are not written.
		if (level != 0) {
			result.Add("level", (long)level);
		}


		return result;
	}

	public static AbstractRequest CreateRequest(Campaign campaign, int level)
	{
		if (Auth.currentAuth == null)
			return null;
		
		return Server.WrapRequest(new LevelFriendScoresRequest(campaign.ToString(), level));
	}

	public override string url {
		get {
			return "integration/friendsScores";
		}
	}

}
