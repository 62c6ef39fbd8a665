/*
 * Describes a server event with an id, a name and a time window in Unix milliseconds, read from
 * JSON. Read is protected and generic, so derived event types can fill the shared fields with it.
 */
using Boomlagoon.JSON;

public class SpecialEvent
{
	public string id;
	public string name;
	public long startFrom;
	public long startTo;

	public bool Active()
	{
		long now = Utils.UnixTimeMillis();
		// The window includes startFrom and excludes startTo, and a startTo of 0 leaves it
		// open-ended.
		return now >= startFrom && (startTo == 0 || now < startTo);
	}

	public static SpecialEvent DeserializeJson(JsonObject source)
	{
		return source == null ? null : Read(new SpecialEvent(), source);
	}

	protected static T Read<T>(T result, JsonObject source) where T : SpecialEvent
	{
		result.id = source.GetString("id");
		result.name = source.GetString("name");
		result.startFrom = source.GetLong("startFrom");
		result.startTo = source.GetLong("startTo");
		return result;
	}
}
