/*
 * Base for statistic events: SerializeJson turns a subclass's public fields into JSON tagged with
 * its runtime type name, and Report hands an event to StatisticCollector.
 */
using System.Reflection;
using Boomlagoon.JSON;

public class GameStat
{
	public JsonObject SerializeJson()
	{
		JsonObject result = new JsonObject();
		result.Add("_t", GetType().Name);
		// GetType() is the runtime type, so subclass fields are included; null values are skipped,
		// and types other than int, long and bool go out as ToString text.
		foreach (FieldInfo field in GetType().GetFields())
		{
			object value = field.GetValue(this);
			if (value is int)
				result.Add(field.Name, (long)(int)value);
			else if (value is long)
				result.Add(field.Name, (long)value);
			else if (value is bool)
				result.Add(field.Name, (bool)value);
			else if (value != null)
				result.Add(field.Name, value.ToString());
		}
		return result;
	}

	protected static void Report(GameStat stat, bool flush = false)
	{
		StatisticCollector.Add(stat);
		if (flush)
			StatisticCollector.Flush();
		else
			StatisticCollector.Apply();
	}
}
