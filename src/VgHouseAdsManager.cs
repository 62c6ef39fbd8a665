/*
 * Keeps one persistent manager that fetches a house-ad banner and records which apps were
 * advertised. It grants a one-time ruby bonus once an advertised app is found installed. Every
 * public static entry calls Init first, which creates the object and loads the history from
 * PlayerPrefs; OnDestroy writes the history back. LoadBannerAndProcess runs a coroutine that
 * parses the XML reply, downloads the banner image and passes a HouseAdInfo to the caller's
 * callback. Reward state lives in per-package PlayerPrefs flags that the interstitial screen also
 * reads and writes.
 */
using UnityEngine;
using System.Xml;
using System.Collections;

public class VgHouseAdsManager : MonoBehaviour
{

	/// <summary>
	/// Set once by Init; its object is kept across scene loads.
	/// </summary>
	static VgHouseAdsManager instance;

	string bundleIdAndroid;
	string bundleIdIos;
	string bundleId;

	/// <summary>
	/// Base address for every banner, click, impression and install-check request, including the
	/// interstitial's.
	/// </summary>
	public static string baseurl = "http://houseads.example";

	HouseAdHistory adHistory;

	public static void Init()
	{
		// Repeat calls do nothing once the instance exists.
		if( instance == null )
		{
			GameObject go = new GameObject("VgHouseAdsManager");
			instance = go.AddComponent<VgHouseAdsManager>();
			DontDestroyOnLoad(go);
			instance.InitPrivate();
		}
	}

	void InitPrivate()
	{
		bundleIdAndroid = GlobalSetup.projectConfig.bundleID;
		bundleIdIos = GlobalSetup.projectConfig.iOSAppID;

		// If deserialization returns null, a fresh empty history is used.
		adHistory = HouseAdHistory.Deserialize(PlayerPrefs.GetString(PrefsKind.HouseAdsHistory.ToString(), string.Empty));
		if(adHistory == null)
		{
			adHistory = new HouseAdHistory();
		}

		// The chosen id is sent as the bid parameter in banner requests.
		if (UIUtils.IsUnityIPhonePlayer())
		{
			bundleId = bundleIdIos;
		}
		else
		{
			bundleId = bundleIdAndroid;
		}
	}

	void OnDestroy()
	{
		// The history is written to PlayerPrefs only here, when the object is destroyed.
		PlayerPrefs.SetString(PrefsKind.HouseAdsHistory.ToString(), adHistory.Serialize());
	}
    public static void ProcessAppsInstalledReward()
    {
        Init();
	    // Runs the reward check for each advertised app recorded in the history.
	    foreach(var pair in instance.adHistory.appsAdvertised)
	    {
		    ProcessRewardBanner(pair.Value);
	    }
    }

    public static void AdsDisplayedFor(HouseAdInfo info)
	{
        Init();
	    var appInfo = new HouseAppInfo()
	    {
		    packageName = info.packageName,
		    reward = info.reward
	    };
	    // Indexer assignment replaces any earlier entry for the same package instead of throwing.
	    instance.adHistory.appsAdvertised[info.packageName] = appInfo;
    }

	static void ProcessRewardBanner(HouseAppInfo info)
	{
		if(info != null)
		{
			Debug.Log("Process reward:" + info);
			// All four must hold: app installed, positive reward, banner marked shown, and no
			// reward given yet. Setting the given flag keeps the grant to once per package.
			if( instance.isAppInstalled(info.packageName) &&
				info.reward > 0 &&
				PlayerPrefs.GetInt("vgBannerShown" + info.packageName, 0) == 1 &&
				PlayerPrefs.GetInt("vgBannerGiven" + info.packageName, 0) == 0)
			{
				PlayerPrefs.SetInt("vgBannerGiven" + info.packageName, 1);
				PlayerPrefs.Save();
				if(Auth.loginData != null)
				{
					info.rewardReceived = true;
					Auth.loginData.bonuses.Add(BonusResponse.GetAsBonusResponse(new OneTimeBonus("vgBannerGiven" + info.packageName, new Reward(RewardType.RUBIES, info.reward))));
					Integration.ShowGiftsAndBonusesPopup();
				}
			}
		}
	}

	public static void LoadBannerAndProcess(int start, System.Action<HouseAdInfo, int> process)
	{
		Init();
		instance.StartCoroutine(instance.LoadBannerAndProcessCoroutine(start, process));
	}

	IEnumerator LoadBannerAndProcessCoroutine(int start, System.Action<HouseAdInfo, int> processCallback )
	{
		// The query carries the start offset, a spot id of 0, the bundle id and the device id.
		string url = baseurl + "/loadbanner.php?load=" + start + "&spotid=" + 0 + "&bid=" + bundleId + "&deviceid=" + DeviceUniqueIdentifier.Get();
		WWW www = new WWW(url);
		
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			// A network error is reported to the callback as null with offset 0.
			processCallback(null, 0);
			yield break;
		}
		
		XmlDocument doc= new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(www.text);
		
		// Only the first banner element is read; a packed value of "zero" means no banner and is
		// reported as null.
		XmlNodeList bannerinfo = doc.SelectNodes("banner");
		string packageName = bannerinfo[0].SelectSingleNode("packed").InnerText;
		if( packageName == "zero" )
		{
			processCallback(null, 0);
			yield break;
		}
		HouseAdInfo hInfo = new HouseAdInfo();
		hInfo.packageName = packageName;
		WWW wwwimg = new WWW( bannerinfo[0].SelectSingleNode("image").InnerText);
		// The 300x250 texture is a holder; LoadImageIntoTexture replaces its size and pixels with
		// the downloaded image.
		hInfo.bannerimg = new Texture2D(300,250,TextureFormat.ARGB32, false);
		yield return wwwimg;
		wwwimg.LoadImageIntoTexture(hInfo.bannerimg);
		hInfo.spotId = bannerinfo[0].SelectSingleNode("spotid").InnerText;
		hInfo.adId = bannerinfo[0].SelectSingleNode("adid").InnerText;
		hInfo.blink = bannerinfo[0].SelectSingleNode("link").InnerText;
		var rewardNode = bannerinfo[0].SelectSingleNode("reward");
		// The reward node is optional and defaults to 0.
		hInfo.reward = rewardNode != null ? int.Parse(rewardNode.InnerText) : 0;
		// The showtimeout value is multiplied by 60, so 5 becomes 300.
		hInfo.showTimeoutSeconds = int.Parse(bannerinfo[0].SelectSingleNode("showtimeout").InnerText) * 60;
		hInfo.isInstalled = isAppInstalled(hInfo.packageName);

		// The start offset is handed back so the caller can request the next one.
		processCallback(hInfo, start);
	}

	/// <summary>
	/// Asks the Android package manager for a launch intent. A null intent, or an exception from
	/// that call, counts as not installed.
	/// </summary>
	bool isAppInstalled(string bundleID)
	{
		var javaclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var unityActivity = javaclass.GetStatic<AndroidJavaObject>("currentActivity");
		var packageManager = unityActivity.Call<AndroidJavaObject>("getPackageManager");
		
		Debug.Log(" ********LaunchOtherApp " + bundleID);
		AndroidJavaObject appIntent = null;
		try
		{
			appIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
		}
		catch(System.Exception e)
		{
			Debug.Log("App not installed exception: " + e.Message);
		}
		if(appIntent == null)
		{
			return false;
		}
		else
		{
			return true;
		}
	}
}

/// <summary>
/// Holds one loaded banner, filled by the coroutine and read by the callback.
/// </summary>
public class HouseAdInfo
{
	public Texture2D bannerimg;
	public int showTimeoutSeconds;
	public string spotId;
	public string adId;
	public int reward;
	public string packageName;
	public string blink;
	public bool isInstalled;

    public override string ToString()
    {
        return string.Format("IsInstalled: {0}, ShowTimeoutSeconds: {1}, SpotId: {2}, AdId: {3}, Reward: {4}, PackageName: {5}, Blink: {6}", isInstalled, showTimeoutSeconds, spotId, adId, reward, packageName, blink);
    }
}
