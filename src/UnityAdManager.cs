/*
 * Decides when Unity Ads videos may play and grants rewards for watched ones. Rewarded places need
 * an active config, keyed by the place name, and wait ten minutes after each finished view. The
 * two auto places use the plain video placement and ZenmerexHelper.ShowAdsNow instead of a config.
 * A finished rewarded view is recorded in watched, and Reward uses up one record to grant and
 * report the configured reward.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Logic;
using UnityEngine;
using UnityEngine.Advertisements;

public static class UnityAdManager
{
	/// <summary>
	/// Seconds between rewarded videos at one place; 600 is ten minutes.
	/// </summary>
	private const int RewardedVideoInterval = 600;

	private static Dictionary<string, VideoAdEvent> configs = new Dictionary<string, VideoAdEvent>();
	private static Dictionary<VideoAdsPlace, int> nextVideo = new Dictionary<VideoAdsPlace, int>();
	/// <summary>
	/// One entry per finished rewarded view that hasn't been rewarded yet, and a place can appear
	/// more than once.
	/// </summary>
	private static List<VideoAdsPlace> watched = new List<VideoAdsPlace>();

	public static void SetConfig(string place, VideoAdEvent videoAdEvent)
	{
		configs[place] = videoAdEvent;
		if (VideoAdButton.onChangeVideoButtonState != null)
		{
			VideoAdButton.onChangeVideoButtonState();
		}
	}

	public static VideoAdEvent GetConfig(VideoAdsPlace place)
	{
		VideoAdEvent config;
		// A config that isn't active counts as absent.
		return configs.TryGetValue(place.ToString(), out config) && config.Active() ? config : null;
	}

	public static bool IsAdvertisementsEnabled(VideoAdsPlace place)
	{
		if (!The.config.HasFlag(Flag.VideoAds))
		{
			return false;
		}
		return IsAuto(place) ? ZenmerexHelper.ShowAdsNow() : GetConfig(place) != null;
	}

	public static int TimeLeft(VideoAdsPlace place)
	{
		int next;
		// Seconds until the place may show again, or 0 when it has never been shown or the wait is
		// over.
		return nextVideo.TryGetValue(place, out next) ? Mathf.Max(0, next - Utils.GetUnixTime()) : 0;
	}

	public static bool IsReady(VideoAdsPlace place)
	{
		return IsAdvertisementsEnabled(place) && TimeLeft(place) == 0 && Advertisement.IsReady(IsAuto(place) ? "video" : "rewardedVideo");
	}

	public static void OnGameStart()
	{
		TryPreloadAd(null);
	}

	public static void TryPreloadAd(List<VideoAdsPlace> places)
	{
		if (The.config.HasFlag(Flag.VideoAds) && !Advertisement.isInitialized)
		{
			Advertisement.Initialize(GlobalSetup.gameId);
		}
	}

	public static void ShowAdWhenReady(VideoAdsPlace place, Action<bool> onFinished)
	{
		if (!IsReady(place))
		{
			// When the ad isn't ready, the callback gets false at once, so callers are always
			// answered.
			onFinished(false);
			return;
		}
		Advertisement.Show(IsAuto(place) ? "video" : "rewardedVideo", new ShowOptions { resultCallback = result =>
		{
			// Only finished views at rewarded places start the cooldown and earn a record; skipped
			// or failed views and auto views don't.
			if (result == ShowResult.Finished && !IsAuto(place))
			{
				watched.Add(place);
				nextVideo[place] = Utils.GetUnixTime() + RewardedVideoInterval;
			}
			onFinished(result == ShowResult.Finished);
		} });
	}

	public static string Reward(VideoAdsPlace place)
	{
		VideoAdEvent config = GetConfig(place);
		// Remove also confirms a view was recorded, so each finished view is rewarded once. With
		// no record or no active config, nothing is granted and an empty string is returned.
		if (config == null || !watched.Remove(place))
		{
			return string.Empty;
		}
		new Reward(config.rewardType, config.rewardAmount).Process();
		VideoAdRewardStat.Report(place, config.rewardType, config.rewardAmount, string.Empty);
		// The message fills the GiftGotRuby text with the amount and the localized reward name.
		return string.Format(Localization.Get("GiftGotRuby"), config.rewardAmount + " " + Localization.Get(config.rewardType.ToString()));
	}

	private static bool IsAuto(VideoAdsPlace place)
	{
		return place == VideoAdsPlace.WinLevelAuto || place == VideoAdsPlace.LoseLevelAuto;
	}
}
