// Stand-in for the Java class com.unity3d.player.UnityPlayer (currentActivity, UnitySendMessage) and the Android activity and package manager it hands out.
using UnityEngine;

namespace com.unity3d.player
{
	internal class UnityPlayer
	{
		public static android.app.Activity currentActivity = new android.app.Activity();

		public static void UnitySendMessage(string obj, string method, string arg)
		{
			GameObject target = GameObject.Find(obj);
			if (target == null)
				Debug.Log("UnitySendMessage: no object " + obj + " for " + method + "(" + arg + ")");
			else
				target.SendMessage(method, arg);
		}
	}
}

namespace android.app
{
	internal class Activity
	{
		public android.content.pm.PackageManager getPackageManager()
		{
			return new android.content.pm.PackageManager();
		}
	}
}

namespace android.content.pm
{
	internal class PackageManager
	{
		// No other app is installed on the stand-in device.
		public object getLaunchIntentForPackage(string packageName)
		{
			return null;
		}
	}
}
