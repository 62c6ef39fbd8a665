// Stand-in for the Java plugin com.dalderio.kakao.KakaoAdapter (Kakao sign-in, message setting, events, Avocado statistics): signs in one local user and prints what it is given.
using UnityEngine;
using com.unity3d.player;

namespace com.dalderio.kakao
{
	internal class KakaoAdapter
	{
		static string listener = string.Empty;

		public static void init(string gameObjectName)
		{
			listener = gameObjectName;
			Debug.Log("Kakao plugin: init");
		}

		public static void login()
		{
			UnityPlayer.UnitySendMessage(listener, "OnLogin", "{\"userId\":\"1\",\"nickname\":\"Local Player\"}");
		}

		public static void setMessagesBlocked(bool blocked)
		{
			UnityPlayer.UnitySendMessage(listener, "OnMessagesBlocked", blocked ? "true" : "false");
		}

		public static void invite(string uid)
		{
			Debug.Log("Kakao plugin: invite " + uid);
		}

		public static void showEvents()
		{
			Debug.Log("Kakao plugin: no events to show");
		}

		public static void showToast()
		{
			Debug.Log("Kakao plugin: no toast to show");
		}

		public static void avocado(string eventName, string[] args)
		{
			Debug.Log("Kakao plugin: avocado " + eventName + " " + string.Join(" ", args));
		}
	}
}
