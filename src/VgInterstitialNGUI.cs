/*
 * Shows a full-screen house-ad banner on eligible launches, pausing the game until it is closed or
 * clicked. On the first run Start only records the launch, sends an install check and closes. On
 * later runs it loads a banner once the stored timeout has passed. LoadBanner walks server
 * offsets, skipping installed apps and granting their one-time bonus when earned, until an
 * uninstalled app's banner is shown or the server returns none. Clicks, impressions and install
 * checks each send a request to the same endpoint, and the object destroys itself after closing.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class VgInterstitialNGUI : MonoBehaviour
{
    /// <summary>
    /// Refers to the latest awakened instance. It is cleared on destroy only if it still points
    /// here, so an older object's teardown leaves a newer one registered.
    /// </summary>
    internal static VgInterstitialNGUI instance;

    string bundleIdAndroid;
    string bundleIdIos;
    string bundleId;

    public Material tempmat;

    public GameObject instcanvas;
    public UITexture uiTexture;
    public UILabel bonusTextLabel;
    string blink;
    string spotid;
    string adid;

    private void Awake()
    {
        // Makes sure the manager exists before any banner load.
        VgHouseAdsManager.Init();
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
    void Start()
    {
        // When ShowHouseAdsNow returns false, the object is removed before any request is made.
        if (! ZenmerexHelper.ShowHouseAdsNow()) {
            DestroyGameObject();
            return;
        }

        bundleIdAndroid = GlobalSetup.projectConfig.bundleID;
        bundleIdIos = GlobalSetup.projectConfig.iOSAppID;
        bundleId = bundleIdAndroid;
        DontDestroyOnLoad(gameObject);

        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // Seconds since the Unix epoch in UTC, the same unit LoadBanner uses when storing the
        // timeout.
        int cur_time = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
        if (IsLandscape())
        {
            uiTexture.height = 600;
            uiTexture.width = 1024;
        }
        else
        {
            uiTexture.height = 1024;
            uiTexture.width = 600;
        }
        instcanvas.SetActive(false);

        // Both conditions are needed: a previous launch and an expired timeout. With a stored
        // timeout of 1000 and a current time of 900, the else branch runs an install check and
        // closes.
        if (Prefs.GetInt(PrefsKind.vginstsecondtime, 0)==1 && cur_time > Prefs.GetInt(PrefsKind.vginstshowtimeout, 0))
        {
            StartCoroutine(LoadBanner(0));
        }
        else
        {
            Prefs.SetInt(PrefsKind.vginstsecondtime, 1);
            StartCoroutine(InstallCheck());
        }
    }

    static bool IsLandscape()
    {
        // Counts as landscape when the orientation reports LandscapeLeft or the width exceeds the
        // height.
        return Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.width > Screen.height;
    }
    public void Clicked()
    {
        print("click");
        StartCoroutine(MakeClick());
    }
    public void CloseNow()
    {
        // Restores the time scale that showing a banner set to 0. WaitForSeconds uses scaled time,
        // so without this the delayed destroy would not finish.
        Time.timeScale = 1;
        StartCoroutine(RemoveNowDelay());
    }

    IEnumerator RemoveNowDelay()
    {
        yield return new WaitForSeconds(0.05f);
        DestroyGameObject();
    }

    private void DestroyGameObject()
    {
        Destroy(gameObject);
    }

    IEnumerator MakeClick()
    {
        // Waits for the click request before opening the banner link and closing.
        string url = VgHouseAdsManager.baseurl + "/loadbanner.php?clicked=1&spotid=" + spotid + "&adid=" + 0 + "&bid=" + bundleId + "&deviceid=" + DeviceUniqueIdentifier.Get();
        WWW www = new WWW(url);
        
        yield return www;

        Application.OpenURL(blink);

        CloseNow();
    }
    IEnumerator InstallCheck()
    {
        // Before any banner loads, spotid is null and concatenates as empty text.
        string url = VgHouseAdsManager.baseurl + "/loadbanner.php?installcheck=1&spotid=" + spotid + "&adid=" + 0 + "&bid=" + bundleId + "&deviceid=" + DeviceUniqueIdentifier.Get();
        WWW www = new WWW(url);

        yield return www;

        CloseNow();
    }
    IEnumerator ImpressionOk()
    {
        string url = VgHouseAdsManager.baseurl + "/loadbanner.php?impressieok=1&spotid=" + spotid + "&adid=" + 0 + "&bid=" + bundleId + "&deviceid=" + DeviceUniqueIdentifier.Get();
        WWW www = new WWW(url);
        
        yield return www;
    }

    public IEnumerator LoadBanner(int start = 0)
    {
        // Waits one frame before requesting.
        yield return null;

        VgHouseAdsManager.LoadBannerAndProcess(start, (info, startPoint) =>
        {
            if (info == null)
            {
                // No banner available: send an install check, which then closes the screen.
                StartCoroutine(InstallCheck());
            }
            else
            {
                var packageName = info.packageName;

                if (!info.isInstalled)
                {
                    tempmat.mainTexture = info.bannerimg;
                    uiTexture.material = tempmat;
                    uiTexture.shader = null;
                    instcanvas.SetActive(true);
                    // Pauses the game while the banner is visible; CloseNow resumes it.
                    Time.timeScale = 0;

                    spotid = info.spotId;
                    adid = info.adId;
                    blink = info.blink;

                    int showreward = info.reward;

                    System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                    int cur_time = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
                    // Next earliest show time is now plus the timeout: now 1000 with a timeout of
                    // 300 stores 1300.
                    Prefs.SetInt(PrefsKind.vginstshowtimeout, cur_time + info.showTimeoutSeconds);

                    // The shown flag is a precondition for the install bonus granted later here or
                    // in ProcessRewardBanner.
                    PlayerPrefs.SetInt("vgBannerShown" + packageName, 1);
                    VgHouseAdsManager.AdsDisplayedFor(info);
                    Prefs.Save();

                    if (bonusTextLabel != null)
                    {
                        if (showreward > 0)
                        {
                            bonusTextLabel.text = string.Format(Localization.Get("BonusForInstallGame"), showreward + " [ruby]");
                        }
                        else
                        {
                            bonusTextLabel.text = string.Empty;
                        }
                    }

                    StartCoroutine(ImpressionOk());
                }
                else
                {
                    // Same reward conditions as ProcessRewardBanner; installation is already known
                    // from info.
                    if (info.reward > 0 && PlayerPrefs.GetInt("vgBannerShown" + packageName, 0) == 1 && PlayerPrefs.GetInt("vgBannerGiven" + packageName, 0) == 0)
                    {
                        PlayerPrefs.SetInt("vgBannerGiven" + packageName, 1);
                        PlayerPrefs.Save();
                        if (Auth.loginData != null)
                        {
                            Auth.loginData.bonuses.Add(BonusResponse.GetAsBonusResponse(new OneTimeBonus("vgBannerGiven" + packageName, new Reward(RewardType.RUBIES, info.reward))));
                            Integration.ShowGiftsAndBonusesPopup();
                        }
                    }

                    // Tries the next offset, repeating until an uninstalled app's banner or no
                    // banner is returned.
                    StartCoroutine(LoadBanner(startPoint + 1));
                }
            }
        });


    }

}
