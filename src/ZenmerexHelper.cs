/*
 * Shows Google Mobile Ads banners and interstitials only while ads are allowed. Ads are allowed
 * when the noads pref is off, the account is not premium and there is no NO_ADS enchant, and each
 * ad kind also needs its config flag. An interstitial shows at most once per FullscreenAdInterval
 * seconds, tracked by a next-ad time in prefs. ShowFullscreenAd preloads an ad, waits up to a
 * timeout for it to load, then shows it with the caller's callback attached to its close. If
 * nothing loaded, it calls the callback at once.
 */
using System;
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;

public static class ZenmerexHelper
{
	private const string BannerUnitId = "ca-app-pub-0000000000000000/0000000001";
	private const string InterstitialUnitId = "ca-app-pub-0000000000000000/0000000002";
	private const int FullscreenAdInterval = 180;

	private static BannerView banner;
	private static InterstitialAd interstitial;
	private static Action onFullscreenAdClosed;

	public static bool ShowAdsNow()
	{
		// IsPremiumAccount runs before playerWealth is read and loads it, so the field is not null
		// by then. A set noads pref short-circuits both calls.
		return Prefs.GetInt(PrefsKind.noads, 0) == 0 && !Wealth.IsPremiumAccount() && !Wealth.playerWealth.HasEnchant(WealthType.NO_ADS);
	}

	public static bool ShowHouseAdsNow()
	{
		return The.config.HasFlag(Flag.SHOW_HOUSEADS) && ShowAdsNow();
	}

	public static void ShowBanner()
	{
		if (!The.config.HasFlag(Flag.ShowBannerAds) || !ShowAdsNow())
		{
			return;
		}
		// The banner is created and told to load only once, then reused. Show is called without
		// waiting for the load.
		if (banner == null)
		{
			banner = new BannerView(BannerUnitId, AdSize.Banner, AdPosition.Bottom);
			banner.LoadAd(new AdRequest.Builder().Build());
		}
		banner.Show();
	}

	public static void HideBanner()
	{
		if (banner != null)
		{
			banner.Hide();
		}
	}

	public static void Check()
	{
		// Only hides the banner once ads are no longer allowed; this never shows it again.
		if (!ShowAdsNow())
		{
			HideBanner();
		}
	}

	public static bool NeedPreloadFullscreenAd()
	{
		return The.config.HasFlag(Flag.ShowInterstitialAds) && ShowAdsNow() && (interstitial == null || !interstitial.IsLoaded());
	}

	public static bool NeedShowFullscreenAd()
	{
		return The.config.HasFlag(Flag.ShowInterstitialAds) && ShowAdsNow() && Utils.GetUnixTime() >= Prefs.GetInt(PrefsKind.nextad, 0);
	}

	public static void PreloadFullScreenAd()
	{
		if (!NeedPreloadFullscreenAd())
		{
			return;
		}
		// Each preload replaces the interstitial. Its close handler reads onFullscreenAdClosed
		// only when the ad closes, so the callback set just before Show is the one that runs.
		interstitial = new InterstitialAd(InterstitialUnitId);
		interstitial.OnAdClosed += delegate
		{
			if (onFullscreenAdClosed != null)
			{
				onFullscreenAdClosed();
			}
		};
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}

	public static void ShowFullscreenAd(float timeout)
	{
		ShowFullscreenAd(timeout, null);
	}

	public static void ShowFullscreenAd(float timeout, Action callback)
	{
		Integration.StartCoroutine(ShowFullscreenAdWhenLoaded(timeout, callback));
	}

	private static IEnumerator ShowFullscreenAdWhenLoaded(float timeout, Action callback)
	{
		PreloadFullScreenAd();
		// realtimeSinceStartup keeps counting while Time.timeScale is 0, so the timeout still runs
		// out in a paused game.
		float end = Time.realtimeSinceStartup + timeout;
		// The loop also ends at once when no interstitial exists, as when the preload was skipped
		// because ads are off.
		while (interstitial != null && !interstitial.IsLoaded() && Time.realtimeSinceStartup < end)
		{
			yield return null;
		}
		if (interstitial != null && interstitial.IsLoaded())
		{
			// The next allowed time is set when an ad is shown. An ad shown at Unix time 1000 lets
			// the next one show from 1180.
			Prefs.SetInt(PrefsKind.nextad, Utils.GetUnixTime() + FullscreenAdInterval);
			onFullscreenAdClosed = callback;
			interstitial.Show();
		}
		else if (callback != null)
		{
			// With no loaded ad by the timeout, the callback runs right away, so callers carry on
			// either way.
			callback();
		}
	}
}
