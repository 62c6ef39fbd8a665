/*
 * Stores caller-serialized objects in PlayerPrefs and reads them back through a caller-supplied
 * decoder. ReadPrefs first looks under the key built by GetPrefsKeyFor, falls back to the bare
 * key, decrypts the text with Encryption.AutoDecryptJson and decodes it. SaveToPrefs writes the
 * object's Serialize output and passes a null prefix, so it always writes the bare key.
 */
using UnityEngine;
using System;

public static class IntegrationUtils
{
    /// <summary>
    /// On failure, the method returns decoder(""), or null when allowNulls is set. A
    /// FormatException thrown while reading or decrypting always gives decoder(""), whatever
    /// allowNulls is.
    /// </summary>
    public static T ReadPrefs<T>(string key, Func<string, T> decoder, string forceAuthPrefix = null, bool allowNulls = false) where T : class {
        string json;
        
        try {
            // getting actual prefs key:
            string authPrefs = GetPrefsKeyFor(key, forceAuthPrefix);

            string encryptedString = PlayerPrefs.GetString(authPrefs);
            // if nothing was found before authorization, take one from unknown id
            if (string.IsNullOrEmpty(encryptedString)) {
                // When forceAuthPrefix is null, this repeats the same lookup, because
                // GetPrefsKeyFor returned the bare key.
                encryptedString = PlayerPrefs.GetString(key, null);
            }

            if (string.IsNullOrEmpty(encryptedString) && allowNulls) {
                return null;
            }

            json = Encryption.AutoDecryptJson(encryptedString);
            if (json == null) {
                if(allowNulls) return null;
                return decoder("");
            }
        } catch (FormatException  exception) {
            Debug.LogError("Wrong Prefs format " + exception);
            return decoder("");
        }

        try {
            return decoder(json);
        } catch(Exception e) {
            Debug.LogWarning(e);
            return allowNulls ? null : decoder("");
        }
    }

    public static void SaveToPrefs<T>(string key, T dataObject) where T: RequestDecoder<T> {
        if (dataObject == null) {
            Debug.LogError("dataObject is null!");
            return;
        }
        string data = dataObject.Serialize();
        PlayerPrefs.SetString(GetPrefsKeyFor(key, null), data);
        PlayerPrefs.Save();
    }

    public static string GetPrefsKeyFor(string key, string forceAuthPrefix) {
        // The prefix is appended, not prepended. For example, key "save" with prefix "_7" gives
        // "save_7".
        return (forceAuthPrefix != null) ? string.Format("{0}{1}", key, forceAuthPrefix) : key;
    }
}
