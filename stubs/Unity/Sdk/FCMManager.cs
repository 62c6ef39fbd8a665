// Stand-in for the Java plugin com.dalderio.fcmclient.FCMManager (Firebase Cloud Messaging and the Google advertising id): prints what it is given and answers the FCMBridge object for the one stand-in device.
using UnityEngine;
using com.unity3d.player;

namespace com.dalderio.fcmclient
{
	internal class FCMManager
	{
		const string AdvertisingId = "00000000-0000-4000-8000-000000000001";
		const string Token = "stand-in-fcm-token";

		public static void retrieveAdvertisingId()
		{
			Debug.Log("FCM plugin: advertising id " + AdvertisingId);
			UnityPlayer.UnitySendMessage("FCMBridge", "RegisterAdvertisingId", AdvertisingId);
		}

		public static void registerCloudMessaging()
		{
			Debug.Log("FCM plugin: registered for push, token " + Token);
			UnityPlayer.UnitySendMessage("FCMBridge", "RegisterOnServer", Token);
		}
	}
}
