/*
 * Holds one invitation, the invited user's uid and an invitedOn tick count set together by the
 * two-argument constructor, with JSON read and write; unlike most types here it writes no "_t"
 * tag.
 */
using System;
using Boomlagoon.JSON;

[Serializable]
public class FriendInvitation {

	public long invitedOn;

	public string uid;

	public FriendInvitation()
	{

	}

	public FriendInvitation(long ticks, string struid)
	{
		invitedOn = ticks;
		uid = struid;
	}

	// AUTO GENERATED MEMBER SERIALIZATION
	public static FriendInvitation Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static FriendInvitation DeserializeJson(JsonObject source)
	{
		if (source == null) {
			return null;
		}

		var result = new FriendInvitation();
		result.invitedOn = source.GetLong("invitedOn");
		result.uid = source.GetString("uid");


		return result;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		// A zero tick count and a null uid are left out of the output.
		if (invitedOn != 0) {
			result.Add("invitedOn", invitedOn);
		}

		if (uid != null) {
			result.Add("uid", uid);
		}


		return result;
	}

}
