/*
 * Save history entry (hash, description, date) read from JSON; a null source gives null.
 */
using Boomlagoon.JSON;

public class SaveLogInfo
{
	public string hash;
	public string desc;
	public long date;

	public static SaveLogInfo DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		return new SaveLogInfo { hash = source.GetString("hash"), desc = source.GetString("desc"), date = source.GetLong("date") };
	}
}
