// Stand-in for NGUI's Localization: reads Resources/Localization (CSV: KEY, then one column per language) and answers Get by the selected language's column.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string[]> mDictionary;
	static string[] mLanguages;
	static string mLanguage;
	static int mIndex;

	public static string[] knownLanguages { get { Load(); return mLanguages; } }

	public static string language
	{
		get { Load(); return mLanguage; }
		set
		{
			Load();
			int index = System.Array.IndexOf(mLanguages, value);
			if (index < 0 || value == mLanguage) return;
			mIndex = index;
			mLanguage = value;
			PlayerPrefs.SetString("Language", value);
			// NGUI broadcasts OnLocalize under every UIRoot, while this stub sends it under each
			// object in Player.Roots, and no receiver is required.
			foreach (GameObject root in Player.Roots) root.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		}
	}

	public static bool Exists(string key)
	{
		Load();
		return mDictionary.ContainsKey(key);
	}

	public static string Get(string key)
	{
		Load();
		string[] vals;
		if (key == null || !mDictionary.TryGetValue(key, out vals)) return key;
		if (mIndex < vals.Length && !string.IsNullOrEmpty(vals[mIndex])) return vals[mIndex];
		return vals.Length > 0 ? vals[0] : key;
	}

	public static string Format(string key, params object[] parameters)
	{
		return string.Format(Get(key), parameters);
	}

	static void Load()
	{
		if (mDictionary != null) return;
		mDictionary = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		List<List<string>> rows = asset != null ? ReadCSV(asset.text) : new List<List<string>>();
		for (int r = 0; r < rows.Count; r++)
		{
			List<string> row = rows[r];
			string[] vals = row.GetRange(1, row.Count - 1).ToArray();
			if (r == 0) mLanguages = vals;
			else if (row[0].Length > 0) mDictionary[row[0]] = vals;
		}
		mLanguage = PlayerPrefs.GetString("Language", "English");
		mIndex = System.Array.IndexOf(mLanguages, mLanguage);
		if (mIndex < 0)
		{
			mIndex = 0;
			mLanguage = mLanguages.Length > 0 ? mLanguages[0] : mLanguage;
		}
	}

	static List<List<string>> ReadCSV(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i <= text.Length; i++)
		{
			char c = i < text.Length ? text[i] : '\n';
			if (quoted)
			{
				if (c != '"' || i == text.Length) field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',' || c == '\n')
			{
				row.Add(field.ToString().Replace("\\n", "\n"));
				field.Length = 0;
				if (c == '\n')
				{
					if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
					row = new List<string>();
				}
			}
			else if (c != '\r') field.Append(c);
		}
		return rows;
	}
}
