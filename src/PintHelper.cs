/*
 * Records where a protected value was found changed and turns that into a logged, sticky flag.
 * Callers push and pop member names to build a dotted path, and Tampered stores the first path
 * seen. CheckHacking then logs it, sets WasHacked and clears the record for the next report.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PintHelper
{
	public static bool WasHacked;

	internal static readonly System.Random masks = new System.Random();

	private static readonly List<string> memberNames = new List<string>();

	private static string tampered;

	public static void PushMemberName(string name)
	{
		memberNames.Add(name);
	}

	public static void PopMemberName()
	{
		// Popping an empty stack is ignored.
		if (memberNames.Count > 0)
		{
			memberNames.RemoveAt(memberNames.Count - 1);
		}
	}

	internal static void Tampered()
	{
		// Only the first report is kept until CheckHacking clears it; after pushing progress and
		// rubies it records progress.rubies.
		if (tampered == null)
		{
			tampered = memberNames.Count > 0 ? string.Join(".", memberNames) : "value in memory";
		}
	}

	public static void CheckHacking()
	{
		if (tampered != null)
		{
			Debug.LogError("Protected value was changed: " + tampered);
			WasHacked = true;
			tampered = null;
		}
	}
}
