// Stand-in for the Java plugin com.dalderio.xiaomi.XiaomiAdapter (Xiaomi sign-in and billing): signs in one local user and answers every purchase cancelled.
using UnityEngine;
using com.unity3d.player;

namespace com.dalderio.xiaomi
{
	internal class XiaomiAdapter
	{
		public static void init(string appId, string appKey)
		{
			Debug.Log("Xiaomi plugin: init " + appId);
		}

		public static void login()
		{
			UnityPlayer.UnitySendMessage("XiaomiLoader", "OnLogin", "{\"uid\":1,\"nick\":\"Local Player\"}");
		}

		public static void purchase(string productCode)
		{
			Debug.Log("Xiaomi plugin: purchase of " + productCode + " cancelled");
		}
	}
}
