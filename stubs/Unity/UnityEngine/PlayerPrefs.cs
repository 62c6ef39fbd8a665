// Stand-in for UnityEngine.PlayerPrefs: typed key/values kept in a JSON file in Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file;

		static Dictionary<string, string> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (path != file)
				{
					file = path;
					values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		static string Get(string key, char type)
		{
			return Values.TryGetValue(key, out string v) && v.Length > 0 && v[0] == type ? v.Substring(1) : null;
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			// Each set writes the whole file at once. Unity keeps changes in memory and writes
			// them on Save or when the application quits.
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string v = Get(key, 'f');
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, 's') ?? defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, "i" + value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void SetString(string key, string value)
		{
			Set(key, "s" + value);
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			Dictionary<string, string> v = Values;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(file, JsonSerializer.Serialize(v, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
