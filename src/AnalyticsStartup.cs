/*
 * On Android devices, a static Java call fetches the install referrer before analytics is created;
 * elsewhere the analytics prefab is created at once. A referrer passed to InstallReferrer is split
 * into utm_ values, which go to Google Universal Analytics and an install event. A coroutine
 * reports the raw string to the server after sign-in, and analytics is created either way.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsStartup : MonoBehaviour {
	public GameObject analytics;
	/// <summary>
	/// Set by the first Android instance; later copies destroy themselves, so the referrer is
	/// checked only once.
	/// </summary>
	private static AnalyticsStartup	instance = null;

	void Start() {
        if ((Application.platform == RuntimePlatform.Android) && !Application.isEditor)
        {
            if (instance == null)
            {
                instance = this;
                // Kept across scene loads so the waiting report coroutine keeps running.
                DontDestroyOnLoad(gameObject);
                // check referrer first before instantiating analytics object
                CheckReferrer();
            }
            else
            {
                Destroy(gameObject);
            }
        }
        else
        {
            Instantiate(analytics);
        }
	}

	public void CheckReferrer() {
		if (Application.platform == RuntimePlatform.Android) {
			try {
				Debug.Log("Checking Referrer...");
				AndroidJNIHelper.debug = true;
				using (AndroidJavaClass jc = new AndroidJavaClass("com.dalderio.steamdefense.AndroidNotifications.CampaignTrackingReceiver")) {
					jc.CallStatic("checkReferrer");
				}
			} catch(System.Exception e) {
				Debug.LogError("Exception: " + e);
			}
		}
	}

	public void InstallReferrer(string referrer) {
        Debug.Log("Received referrer: " + referrer);
		// An empty referrer skips parsing and reporting, but analytics is still created below.
		if( !string.IsNullOrEmpty(referrer) ) {
			InstallRefererEvent e = new InstallRefererEvent(0);
			Dictionary<string,string> dic = QueryParse(WWW.UnEscapeURL(referrer));
			if (dic.ContainsKey("utm_source")){
				e.utm_source = dic["utm_source"];
				GoogleUniversalAnalytics.addCampaignSource(e.utm_source);
			}
			if (dic.ContainsKey("utm_medium")){
				e.utm_medium = dic["utm_medium"];
				GoogleUniversalAnalytics.addCampaignMedium(e.utm_medium);
			}
			if (dic.ContainsKey("utm_term")){
				e.utm_term = dic["utm_term"];
				GoogleUniversalAnalytics.addCampaignKeyword(e.utm_term, false);
			}
			if (dic.ContainsKey("utm_content")){
				e.utm_content = dic["utm_content"];
				GoogleUniversalAnalytics.addCampaignContent(e.utm_content, false);
			}
			if (dic.ContainsKey("utm_campaign")){
				e.utm_campaign = dic["utm_campaign"];
				GoogleUniversalAnalytics.addCampaignName(e.utm_campaign);
			}
			InstallRefererEvent.InstallRefererEventStat(e);

            StartCoroutine(ReportCampaignAttribution(referrer));
        }
		Instantiate(analytics);
	}

    protected System.Collections.IEnumerator ReportCampaignAttribution(string referrer)
    { 
        // Checks sign-in every 30 seconds, sends the unparsed referrer once, then ends.
        for (; ; )
        {
            if (Auth.IsAuthorized())
            {
                Server.ReportCampaignAttribution(referrer);
                break;
            }

            yield return new WaitForSeconds(30);
        }
    }


    // Break a URL into an Associative Array
    public static Dictionary<string, string> QueryParse(string url)
    { 
        Dictionary<string, string> result = new Dictionary<string,string>();
        
        // With no '?', IndexOf gives -1, so the whole string is parsed;
        // "utm_source=a&utm_medium=b" yields two entries.
        string str = url.Substring (url.IndexOf('?')+1);

        foreach(string item in str.Split(new char[] { '&' })) {
            string[] split = item.Split(new char[] { '=' });
            // Pairs without '=' are skipped; for "k=v=w" only "v" is kept, and a repeated key
            // keeps its last value.
            if (split.Length < 2)
                continue;
            result[split[0]] = System.Uri.UnescapeDataString(split[1]);
        }

        return result;
    }
}
