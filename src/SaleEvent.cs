/*
 * Sale event: base event fields plus lists of offers and triggers, read from JSON.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class SaleEvent : SpecialEvent
{
	public List<OfferData> offers = new List<OfferData>();
	public List<TriggerData> triggers = new List<TriggerData>();

	public static new SaleEvent DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		// Read fills the fields inherited from SpecialEvent.
		SaleEvent result = Read(new SaleEvent(), source);
		JSONArray offers = source.GetArray("offers");
		// A missing array leaves its list empty. Entries are appended in JSON order.
		if (offers != null)
			foreach (JSONValue value in offers)
				result.offers.Add(OfferData.DeserializeJson(value.Obj));
		JSONArray triggers = source.GetArray("triggers");
		if (triggers != null)
			foreach (JSONValue value in triggers)
				result.triggers.Add(TriggerData.DeserializeJson(value.Obj));
		return result;
	}
}
