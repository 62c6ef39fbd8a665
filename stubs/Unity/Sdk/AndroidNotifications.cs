// Stand-in for the Java plugin package com.dalderio.steamdefense.AndroidNotifications (local notifications and the install referrer): prints what it is given.
using UnityEngine;
using com.unity3d.player;

namespace com.dalderio.steamdefense.AndroidNotifications
{
	internal class Notifications
	{
		public static void initialize()
		{
			Debug.Log("Notifications plugin: initialized");
		}

		public static void sendNotification(long when, string subject, string message)
		{
			Debug.Log("Notifications plugin: at " + when + " \"" + subject + "\": " + message);
		}
	}

	internal class CampaignTrackingReceiver
	{
		// The stand-in app was not installed through a campaign link, so the referrer is empty.
		public static void checkReferrer()
		{
			Debug.Log("Referrer plugin: no install referrer");
			UnityPlayer.UnitySendMessage("AnalyticsStartup", "InstallReferrer", "");
		}
	}
}
