// Stand-in for the Java plugin com.dalderio.fcmclient.FCMManager (Firebase Cloud Messaging and the Google advertising id): prints what it is given and answers the FCMBridge object for the stand-in device, whose advertising id is made on its first start and kept in its data folder.
using System;
using System.IO;
using UnityEngine;
using com.unity3d.player;

namespace com.dalderio.fcmclient
{
	internal class FCMManager
	{
		const string Token = "stand-in-fcm-token";

		public static void retrieveAdvertisingId()
		{
			string path = Path.Combine(Application.persistentDataPath, "AdvertisingId.txt");
			if (!File.Exists(path))
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(path, Guid.NewGuid().ToString());
			}
			string advertisingId = File.ReadAllText(path);
			Debug.Log("FCM plugin: advertising id " + advertisingId);
			UnityPlayer.UnitySendMessage("FCMBridge", "RegisterAdvertisingId", advertisingId);
		}

		public static void registerCloudMessaging()
		{
			Debug.Log("FCM plugin: registered for push, token " + Token);
			UnityPlayer.UnitySendMessage("FCMBridge", "RegisterOnServer", Token);
		}
	}
}
