/*
 * Builds an offer from JSON: origin and target purchase kinds, a list of rewards and an integer
 * chance.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class OfferData
{
	public PurchaseKind originProductId;
	public PurchaseKind targetProductId;
	public List<Reward> rewards = new List<Reward>();
	public int chance;

	public static OfferData DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		OfferData result = new OfferData();
		// A missing or unknown product name makes Enum.Parse throw. Nothing here catches it, so
		// the exception reaches the caller.
		result.originProductId = (PurchaseKind)Enum.Parse(typeof(PurchaseKind), source.GetString("originProductId"));
		result.targetProductId = (PurchaseKind)Enum.Parse(typeof(PurchaseKind), source.GetString("targetProductId"));
		JSONArray rewards = source.GetArray("rewards");
		if (rewards != null)
			foreach (JSONValue value in rewards)
				result.rewards.Add(Reward.DeserializeJson(value.Obj));
		result.chance = (int)source.GetLong("chance");
		return result;
	}
}
