/*
 * Reads a special event's shared fields through the base Read helper, then parses its nested
 * challenge object.
 */
using Boomlagoon.JSON;

public class ChallengeEvent : SpecialEvent
{
	public Challenge challenge;

	public static new ChallengeEvent DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		ChallengeEvent result = Read(new ChallengeEvent(), source);
		result.challenge = Challenge.DeserializeJson(source.GetObject("challenge"));
		return result;
	}
}
