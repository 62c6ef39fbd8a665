/*
 * Tracks the current language and checks a fixed allow-list against the language names the
 * localization data reports as known. A language counts as allowed only when it is in both. The
 * count and first-allowed queries skip Language.None and Language.All. Fallbacks use the default
 * from The.config.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageSetup {
    public Language CurrentLanguage;
    public HashSet<Language> AllowedLaunguages;

    public LanguageSetup() {
        AllowedLaunguages = new HashSet<Language> { Language.English, Language.Russian, Language.Chinese, Language.Latvian, Language.Spanish, Language.French, Language.Japanese, Language.Korean, Language.Dutch, Language.German };
        // The config default is taken as is, without checking it against the allow-list.
        CurrentLanguage = GetDefaultLanguage();
    }

    public bool IsLanguageAllowed(Language language) {
        // The known names are copied into a list on every call and compared with the enum's
        // ToString, so a name must match the member name exactly.
        var knownLanguages = new List<string>();
        if(Localization.knownLanguages != null) {
            for (int i = 0, max = Localization.knownLanguages.Length; i < max; i++) {
                knownLanguages.Add(Localization.knownLanguages[i]);
            }
        }

        return AllowedLaunguages.Contains(language) && knownLanguages.Contains(language.ToString());
    }

    /// <summary>
    /// Returns the raw first known name, which need not be in the allow-list; with no names known
    /// it falls back to the default's name.
    /// </summary>
    public string GetFirstKnownCsvLanguage() {
        if(Localization.knownLanguages != null && Localization.knownLanguages.Length > 0) {
            return Localization.knownLanguages[0];
        } else {
            return GetDefaultLanguage().ToString();
        }
    }

    public int GetAllowedLanguagesCount()
    {
        int count = 0;
        foreach(Language language in System.Enum.GetValues(typeof(Language))) {
            var isAllowed = IsLanguageAllowed(language);
            var isNone = language == Language.None;
            var isAll = language == Language.All;
            if(isAllowed && !isNone && !isAll) {
                count++;
            }
        }
        return count;
    }

    public string GetFirstAllowedLanguageString() {
        return GetFirstAllowedLanguage().ToString();
    }

    /// <summary>
    /// Takes the first qualifying value in enum order; if none qualifies, the config default is
    /// returned even though it may not be allowed.
    /// </summary>
    public Language GetFirstAllowedLanguage() {
        foreach(Language language in System.Enum.GetValues(typeof(Language))) {
            if(IsLanguageAllowed(language) && language != Language.None && language != Language.All) {
                return language;
            }
        }
        return GetDefaultLanguage();
    }

    public Language GetDefaultLanguage() {
        return The.config.defaultLanguage;
    }
}
