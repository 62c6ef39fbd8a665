/*
 * Turns Race values into localization keys and text, and reads a race stored in PlayerPrefs.
 */
using UnityEngine;

public static class Races
{
	public static string RaceKey(Race race)
	{
		return race.ToString();
	}

	public static string RaceString(Race race)
	{
		return Localization.Get(RaceKey(race));
	}

	public static MonsterKind RaceMonster(Race race)
	{
		// Returns None for every race.
		return MonsterKind.None;
	}

	public static Race GetRaceFromPrefs(string key)
	{
		// A missing key yields the race whose value is 0.
		return (Race)PlayerPrefs.GetInt(key, 0);
	}
}
