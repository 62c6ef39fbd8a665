/*
 * Static helpers for Unix time, keyboard input, time scale, platform checks, URLs, string
 * escaping, shuffling and bounds-checked array access. Times are counted from the UTC epoch, in
 * seconds or milliseconds. The escaping pair turns characters above 127 into backslash-u hex
 * escapes and back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Utils
{
	public static readonly DateTime UnixStartTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static int GetUnixTime()
	{
		return (int)GetUnixTime(DateTime.UtcNow);
	}

	public static long GetUnixTime(DateTime? time)
	{
		// A null time means now, and fractions of a second are dropped.
		return (long)((time ?? DateTime.UtcNow) - UnixStartTime).TotalSeconds;
	}

	public static long UnixTimeMillis()
	{
		return (long)(DateTime.UtcNow - UnixStartTime).TotalMilliseconds;
	}

	public static bool GetKeyDown(KeyCode key, bool control = false, bool shift = false, bool alt = false)
	{
		// Modifier keys must match exactly, so with control false, Ctrl+S doesn't count as S.
		return Input.GetKeyDown(key)
			&& control == (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
			&& shift == (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			&& alt == (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt));
	}

	public static bool BackButtonWasPressed()
	{
		return Input.GetKeyDown(KeyCode.Escape);
	}

	public static void SetTimeScale(float scale)
	{
		Time.timeScale = scale;
	}

	public static bool IsPaused()
	{
		// Paused means a time scale of exactly 0.
		return Time.timeScale == 0f;
	}

	public static void SetFullscreen(bool fullscreen)
	{
		Screen.fullScreen = fullscreen;
	}

	public static BuildTargetGroupDaldeRio GetPlatform()
	{
		// Only Android, iPhone and the Windows and macOS players are mapped; everything else, the
		// editor included, returns Unknown.
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				return BuildTargetGroupDaldeRio.Android;
			case RuntimePlatform.IPhonePlayer:
				return BuildTargetGroupDaldeRio.iPhone;
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.OSXPlayer:
				return BuildTargetGroupDaldeRio.Standalone;
			default:
				return BuildTargetGroupDaldeRio.Unknown;
		}
	}

	public static bool IsWebPlayer()
	{
		return GetPlatform() == BuildTargetGroupDaldeRio.WebPlayer;
	}

	public static string GetDeviceName()
	{
		return Environment.MachineName;
	}

	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}

	public static void OpenUrl(string url, int width, int height, bool newWindow)
	{
		Application.OpenURL(url);
	}

	public static string EncodeNonAsciiCharacters(string value)
	{
		StringBuilder sb = new StringBuilder();
		foreach (char c in value)
		{
			if (c > 127)
			{
				sb.Append("\\u").Append(((int)c).ToString("x4"));
			}
			else
			{
				sb.Append(c);
			}
		}
		return sb.ToString();
	}

	public static string DecodeEncodedNonAsciiCharacters(string value)
	{
		// Decodes any backslash-u escape with four hex digits, and null gives an empty string.
		return Regex.Replace(value ?? string.Empty, @"\\u([0-9a-fA-F]{4})", m => ((char)int.Parse(m.Groups[1].Value, NumberStyles.HexNumber)).ToString());
	}

	public static string LimitLength(string value, int maxLength)
	{
		// Null and strings within the limit come back unchanged.
		return value != null && value.Length > maxLength ? value.Substring(0, maxLength) : value;
	}

	public static string Multiply(string value, int count)
	{
		StringBuilder sb = new StringBuilder();
		// A count of zero or less gives an empty string.
		for (int i = 0; i < count; i++)
		{
			sb.Append(value);
		}
		return sb.ToString();
	}

	public static void AppendLine(StringBuilder sb, string line)
	{
		if (!string.IsNullOrEmpty(line))
		{
			sb.AppendLine(line);
		}
	}

	public static void Shuffle<T>(List<T> list)
	{
		// Fisher–Yates shuffle: each position from the end swaps with a random position at or
		// before it. The integer Range excludes its upper bound, hence i + 1.
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	public static T GetRandomEnum<T>()
	{
		Array values = Enum.GetValues(typeof(T));
		// The integer Range excludes its upper bound, so each listed value can be picked with
		// equal chance.
		return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length));
	}

	public static GameObject GetArrayElement(GameObject[] array, int index, bool assert)
	{
		if (array != null && index >= 0 && index < array.Length)
		{
			return array[index];
		}
		if (assert)
		{
			// Logs only when assert is set, and the result is null either way.
			Debug.LogError("No element " + index + " in array of " + (array == null ? 0 : array.Length));
		}
		return null;
	}

	public static GameObject GetRandomArrayElement(GameObject[] array, bool assert)
	{
		// A null or empty array asks for index 0, which fails the bounds check and gives null.
		return GetArrayElement(array, array == null ? 0 : UnityEngine.Random.Range(0, array.Length), assert);
	}
}
