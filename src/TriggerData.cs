/*
 * Reads a sale trigger from JSON: the zone it fires in and its percent chance. Enum.Parse throws
 * on an unknown zone name.
 */
using System;
using Boomlagoon.JSON;

public class TriggerData
{
	public SpecialSaleZone zone;
	public int chance;

	public static TriggerData DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		TriggerData result = new TriggerData();
		result.zone = (SpecialSaleZone)Enum.Parse(typeof(SpecialSaleZone), source.GetString("zone"));
		result.chance = (int)source.GetLong("chance");
		return result;
	}
}
