/*
 * Static settings shared across the game: speeds, debug switches, ids and the project config. The
 * config is loaded lazily, and reading projectConfig or calling SetProjectConfig falls back to the
 * ProjectConfig prefab in Resources when none is stored. The first call that stores a config
 * copies its gameId and sets the device id.
 */
using UnityEngine;
using Assets.Scripts.Logic.Purchasing;

public static class GlobalSetup
{
	private static ProjectConfig _projectConfig;

	public static float defaultTimeScale = 1;

	public static float botTimeScale = 10;

	public static bool alphaAnimations = true;

	public static int InviteOnceInDays = 31;

	public static string gameId = string.Empty;

    internal static string deviceID;

	public static bool cheats;

	public static bool nguiEnabled = true;

	public static BuildTargetGroupDaldeRio platform;

	public static bool showFps;

	public static bool fakePurchases;

	internal static bool bot;

	internal static bool developer;

	public static bool encryptRequests = true;


	public static float GetTimeScale()
	{
		// In bot mode the speed is botTimeScale, 10 by default, and defaultTimeScale is ignored.
		return bot ? botTimeScale : defaultTimeScale;
	}

	public static void SetProjectConfig(ProjectConfig config)
	{
		// A passed config is used only when none is stored yet. Passing null makes
		// CheckProjectSettings load the Resources prefab instead.
		if (_projectConfig == null)
		{
			SetProjectConfigRaw(config);
		}

		CheckProjectSettings();
	}

	private static void SetProjectConfigRaw(ProjectConfig config)
	{
		if (_projectConfig == null)
		{
			_projectConfig = config;

			if (_projectConfig!=null) gameId = _projectConfig.gameId;

	        CommonScript.SetDeviceID();
		}
		// The platform is refreshed on every call, even when a config was already set.
		platform = Utils.GetPlatform();
	}

	public static void CheckProjectSettings()
	{
		if (_projectConfig == null)
		{
			// Expects a Resources asset named ProjectConfig whose Transform carries a
			// ProjectConfig component.
			SetProjectConfigRaw((Resources.Load("ProjectConfig", typeof(Transform)) as Transform).GetComponent<ProjectConfig>());
		}
	}

	public static ProjectConfig projectConfig
	{
		get
		{
			CheckProjectSettings();
			return _projectConfig;
		}
		private set
		{
			_projectConfig = value;
		}
	}

	public static bool GiveNoAds(PurchaseKind id)
	{
		// Items missing from the partner price table never remove ads.
		if (The.partnerSetup.currentPartnerConfig.prices.ContainsKey(id))
		{
			return The.partnerSetup.currentPartnerConfig.prices[id].givesNoAds;
		}

		return false;
	}

	public static bool ShowNoAds(PurchaseKind currentItemType)
	{
		return GiveNoAds(currentItemType);
	}

}
