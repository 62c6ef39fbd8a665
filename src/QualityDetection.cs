/*
 * Stores the player's graphics quality choice and an autotune flag in PlayerPrefs. Autotune counts
 * as on until it is explicitly saved as off. While it is on, the stored quality is ignored and
 * CommonMobile is reported.
 */
using System.Collections.Generic;
using UnityEngine;

public static class QualityDetection
{
	private const string QualityKey = "Quality";
	private const string AutotuneKey = "QualityAutotune";

	public static List<Quality> GetAllowedQualityLevels()
	{
		return new List<Quality> { Quality.LegacyMobile, Quality.CommonMobile, Quality.TopMobile };
	}

	private const Quality DefaultQuality = Quality.CommonMobile;

	public static Quality GetQualityLevel()
	{
		// A fresh install has no AutotuneKey, so it lands here and gets CommonMobile.
		if (IsAutotuneQuality())
		{
			return DefaultQuality;
		}
		return (Quality)PlayerPrefs.GetInt(QualityKey, (int)DefaultQuality);
	}

	public static int GetLevel()
	{
		return (int)GetQualityLevel();
	}

	public static bool IsAutotuneQuality()
	{
		return PlayerPrefs.GetInt(AutotuneKey, 1) == 1;
	}

	public static void SetAutotuneQuality(bool autotune)
	{
		PlayerPrefs.SetInt(AutotuneKey, autotune ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// With save false the values are only written to PlayerPrefs in memory and stay there until a
	/// later PlayerPrefs.Save.
	/// </summary>
	public static void SetQuality(int level, bool autotune, bool save)
	{
		PlayerPrefs.SetInt(QualityKey, level);
		PlayerPrefs.SetInt(AutotuneKey, autotune ? 1 : 0);
		if (save)
		{
			PlayerPrefs.Save();
		}
	}

	public static string Localize(Quality quality)
	{
		return Localization.Get("Quality" + quality);
	}
}
