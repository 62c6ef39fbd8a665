// Stand-in for the Google Universal Analytics plugin: prints each hit and campaign value it is given.
using UnityEngine;

public class GoogleUniversalAnalytics
{
	public static void addCampaignSource(string value)
	{
		Debug.Log("GUA campaign source: " + value);
	}

	public static void addCampaignMedium(string value)
	{
		Debug.Log("GUA campaign medium: " + value);
	}

	public static void addCampaignKeyword(string value, bool encode)
	{
		Debug.Log("GUA campaign keyword: " + value);
	}

	public static void addCampaignContent(string value, bool encode)
	{
		Debug.Log("GUA campaign content: " + value);
	}

	public static void addCampaignName(string value)
	{
		Debug.Log("GUA campaign name: " + value);
	}

	/// <summary>
	/// The hit is only logged here, while the real plugin sends it to Google Analytics.
	/// </summary>
	public void sendEventHit(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1)
	{
		Debug.Log("GUA event: " + eventCategory + " " + eventAction + " " + eventLabel + " " + eventValue);
	}
}
