/*
 * Wraps a native Android notification class through JNI. Initialize calls its initialize, and
 * sends pass a time in milliseconds since Utils.UnixStartTime with subject and message. Sends are
 * gated by GlobalLogic.NotificationsEnabled, and Java exceptions are logged, not thrown.
 * RemoveAllLocalNotifications does nothing.
 */
using System;
using UnityEngine;

public static class Notifications {
	public static void Initialize() {
		const string className = @"com.dalderio.steamdefense.AndroidNotifications.Notifications";
		try {
			Debug.Log("Init notifications");
			AndroidJNIHelper.debug = true;
			using (AndroidJavaClass jc = new AndroidJavaClass(className)) {
				jc.CallStatic("initialize");
			}
		}
		catch (Exception e) {
		Debug.LogError("Exception: " + e);
		}
	}

	public static void ScheduleLocalNotification(DateTime when, string body, string title) {
		if (!GlobalLogic.NotificationsEnabled())
			return;
		// The title becomes the subject and the body becomes the message, which is the reverse of
		// this method's parameter order.
		SendNotification(TimeMillis(when), title, body);
	}

	public static long TimeMillis(DateTime d) {
		// One day after UnixStartTime gives 86,400,000.
		return (long)((d - Utils.UnixStartTime).TotalMilliseconds);
	}
	
	public static void SendNotification(long when, string subject, string message) {
		if (!GlobalLogic.NotificationsEnabled())
			return;
		const string className = @"com.dalderio.steamdefense.AndroidNotifications.Notifications";
		try {
			AndroidJNIHelper.debug = true;
			Debug.Log("Scheduling notification on: " + when + ", subject: " + subject + ", message: " + message);
			using (AndroidJavaClass jc = new AndroidJavaClass(className)) {
				jc.CallStatic("sendNotification", when, subject, message);
			}
		}
		catch (Exception e) {
			Debug.LogError("Exception: " + e);
		}
	}
	
	public static void RemoveAllLocalNotifications() {

	}
}
