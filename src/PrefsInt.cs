/*
 * Caches one PlayerPrefs integer. It is read once at construction, then written and saved at once
 * by SetValue. The implicit int conversion returns the cached value, so it never sees later
 * changes made directly in PlayerPrefs.
 */
using UnityEngine;

public class PrefsInt
{
	private readonly string key;
	private int value;

	public PrefsInt(string key, int defaultValue)
	{
		this.key = key;
		value = PlayerPrefs.GetInt(key, defaultValue);
	}

	public void SetValue(int newValue)
	{
		value = newValue;
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	public static implicit operator int(PrefsInt prefs)
	{
		return prefs.value;
	}

	public override string ToString()
	{
		return key + "=" + value;
	}
}
