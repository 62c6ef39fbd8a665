/*
 * Switches the localization language within the set that The.languageSetup allows, and maps
 * two-letter locale codes to the Language enum. SetLanguage writes both
 * The.languageSetup.CurrentLanguage and Localization.language and then fires onLanguageChange.
 * ChangeLanguage and TrySetLanguage only choose a language and pass it through SetLanguage.
 * GetCurrentLanguage trusts Localization.language first, so the two stored values can differ.
 */
using System;
using System.Collections.Generic;

public static class LanguageUtils
{
	public static Action onLanguageChange;

	private static readonly Dictionary<string, Language> locales = new Dictionary<string, Language>
	{
		{ "en", Language.English }, { "ru", Language.Russian }, { "zh", Language.Chinese }, { "lv", Language.Latvian }, { "es", Language.Spanish },
		{ "ja", Language.Japanese }, { "ko", Language.Korean }, { "nl", Language.Dutch }, { "fr", Language.French }, { "de", Language.German },
	};

	public static void SetLanguage(Language language)
	{
		if (!The.languageSetup.IsLanguageAllowed(language))
		{
			return;
		}
		The.languageSetup.CurrentLanguage = language;
		Localization.language = language.ToString();
		if (onLanguageChange != null)
		{
			onLanguageChange();
		}
	}

	public static void ChangeLanguage()
	{
		List<Language> allowed = new List<Language>();
		foreach (Language language in Enum.GetValues(typeof(Language)))
		{
			if (language != Language.None && language != Language.All && The.languageSetup.IsLanguageAllowed(language))
			{
				allowed.Add(language);
			}
		}
		if (allowed.Count > 0)
		{
			// Cycles and wraps: with three allowed languages and the current one at index 2,
			// (2+1)%3 picks index 0. A current language missing from the list gives IndexOf -1,
			// which selects index 0.
			SetLanguage(allowed[(allowed.IndexOf(GetCurrentLanguage()) + 1) % allowed.Count]);
		}
	}

	public static Language GetCurrentLanguage()
	{
		foreach (Language language in Enum.GetValues(typeof(Language)))
		{
			if (language.ToString() == Localization.language)
			{
				return language;
			}
		}
		return The.languageSetup.CurrentLanguage;
	}

	public static void TrySetLanguage(string locale, Language defaultLanguage)
	{
		Language language;
		// Only the first two letters count, in any case, so "en-US" becomes "en" and then English.
		// Null, too short, unknown or disallowed locales fall back to defaultLanguage, which
		// SetLanguage may still reject.
		if (locale == null || locale.Length < 2 || !locales.TryGetValue(locale.Substring(0, 2).ToLowerInvariant(), out language) || !The.languageSetup.IsLanguageAllowed(language))
		{
			language = defaultLanguage;
		}
		SetLanguage(language);
	}

	public static string GetLanguageCode()
	{
		foreach (KeyValuePair<string, Language> pair in locales)
		{
			if (pair.Value == GetCurrentLanguage())
			{
				return pair.Key;
			}
		}
		// A current language with no locale entry reports "en".
		return "en";
	}

	public static string GetFullUrlWithLanguage()
	{
		// Builds the store page address for the bundle with the current language code as its
		// language parameter.
		return "https://play.google.com/store/apps/details?id=" + The.config.bundleID + "&hl=" + GetLanguageCode();
	}

	public static string GetUnits(int amount, string key)
	{
		string plural = key + "Plural";
		// Uses the "Plural" key for any amount other than 1, 0 included, but only if that key
		// exists.
		return amount != 1 && Localization.Exists(plural) ? Localization.Get(plural) : Localization.Get(key);
	}
}
