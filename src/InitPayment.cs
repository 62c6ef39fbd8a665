/*
 * Payment request carrying a product id and an order id read from JSON.
 */
using Boomlagoon.JSON;

public class InitPayment : AbstractRequest
{
	public string productId;
	public string orderId;

	public static InitPayment DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		// Both values come straight from GetString, with no check that the keys exist.
		return new InitPayment { productId = source.GetString("productId"), orderId = source.GetString("orderId") };
	}
}
