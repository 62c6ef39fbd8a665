/*
 * Thin wrapper over PlayerPrefs that uses a PrefsKind member's name as the key, so renaming a
 * member orphans its stored value. Setters don't flush to disk; Save does.
 */
using UnityEngine;

public static class Prefs
{
	public static int GetInt(PrefsKind key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key.ToString(), defaultValue);
	}

	public static void SetInt(PrefsKind key, int value)
	{
		PlayerPrefs.SetInt(key.ToString(), value);
	}

	public static string GetString(PrefsKind key, string defaultValue)
	{
		return PlayerPrefs.GetString(key.ToString(), defaultValue);
	}

	public static void SetString(PrefsKind key, string value)
	{
		PlayerPrefs.SetString(key.ToString(), value);
	}

	public static void DeleteKey(PrefsKind key)
	{
		PlayerPrefs.DeleteKey(key.ToString());
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
