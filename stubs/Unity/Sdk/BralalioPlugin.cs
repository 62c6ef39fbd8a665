// Stand-in for the Java plugin com.bralalio.sdk.BralalioPlugin (store SKU suggestions, purchase and session logs): the service is out of reach, so SKU queries answer failed and logs are printed.
using UnityEngine;
using com.unity3d.player;

namespace com.bralalio.sdk
{
	internal class BralalioPlugin
	{
		static string listener = string.Empty;

		public static void init(string gameObjectName, string apiKey, string secretKey, bool isDebug, string endpoint)
		{
			listener = gameObjectName;
			Debug.Log("Bralalio plugin: init " + apiKey + " " + endpoint);
		}

		public static void getSuggestedSKUs(string limitSKUs)
		{
			UnityPlayer.UnitySendMessage(listener, "OnSKUsFailed", "service unreachable");
		}

		public static void getAllSKUs(string limitSKUs)
		{
			UnityPlayer.UnitySendMessage(listener, "OnSKUsFailed", "service unreachable");
		}

		public static void logPurchase(string sku, string orderId, long timestamp)
		{
			Debug.Log("Bralalio plugin: purchase " + sku + " " + orderId + " at " + timestamp);
		}

		public static void logSessionStart()
		{
			Debug.Log("Bralalio plugin: session start");
		}

		public static void logSessionEnd()
		{
			Debug.Log("Bralalio plugin: session end");
		}
	}
}
