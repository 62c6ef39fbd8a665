// Stand-in for UnityEngine.Application: an Android player; data folder set by the host; Quit ends the run.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static string dataFolder = Path.GetFullPath("data");

		public static event LogCallback logMessageReceived;

		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;

		/// <summary>
		/// Fixed to Android whatever the host runs on.
		/// </summary>
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static string dataPath
		{
			get { return Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory); }
		}

		public static string persistentDataPath
		{
			get { return dataFolder; }
			// Settable here for the host; in Unity persistentDataPath is read-only.
			set { dataFolder = Path.GetFullPath(value); }
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static bool CanStreamedLevelBeLoaded(int levelIndex)
		{
			return Player.scenes.ContainsKey(levelIndex);
		}

		public static bool CanStreamedLevelBeLoaded(string levelName)
		{
			return Player.IndexOf(levelName) >= 0;
		}

		public static void CaptureScreenshot(string filename, int superSize)
		{
			Console.WriteLine("Screenshot " + filename + " not taken: nothing is rendered");
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}

		public static void Quit()
		{
			Player.quitting = true;
		}

		internal static void Raise(string condition, LogType type)
		{
			// The stack trace is always empty here; Unity passes one for exceptions.
			if (logMessageReceived != null)
				logMessageReceived(condition, "", type);
		}
	}
}
