// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is ever available, so IsReady answers false and Show reports Failed.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId)
		{
			Debug.Log("Unity Ads: initialized for " + gameId + "; no ads available");
			isInitialized = true;
		}

		public static bool IsReady(string placementId)
		{
			return false;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			Debug.Log("Unity Ads: no ad to show for " + placementId);
			if (options != null && options.resultCallback != null)
				options.resultCallback(ShowResult.Failed);
		}
	}
}
