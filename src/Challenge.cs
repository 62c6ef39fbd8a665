/*
 * Wraps a challenge's raw JSON object; serializing returns that same object instance.
 */
using Boomlagoon.JSON;

public class Challenge
{
	public JsonObject data = new JsonObject();

	public static Challenge DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		return new Challenge { data = source };
	}

	public JsonObject SerializeJson()
	{
		return data;
	}
}
