/*
 * Describes a time window in which one purchase product is replaced by another.
 */
using System;
using Boomlagoon.JSON;

public class CustomPrice
{
	public PurchaseKind originProductId;
	public PurchaseKind targetProductId;
	public long startFrom;
	public long startTo;

	/// <summary>
	/// Times are Unix milliseconds; startFrom is inclusive, startTo is exclusive, and a startTo of
	/// 0 means no end.
	/// </summary>
	public bool Active()
	{
		long now = Utils.UnixTimeMillis();
		return now >= startFrom && (startTo == 0 || now < startTo);
	}

	public static CustomPrice DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		CustomPrice result = new CustomPrice();
		// Enum.Parse throws if a name matches no PurchaseKind member.
		result.originProductId = (PurchaseKind)Enum.Parse(typeof(PurchaseKind), source.GetString("originProductId"));
		result.targetProductId = (PurchaseKind)Enum.Parse(typeof(PurchaseKind), source.GetString("targetProductId"));
		result.startFrom = source.GetLong("startFrom");
		result.startTo = source.GetLong("startTo");
		return result;
	}
}
