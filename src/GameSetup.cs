/*
 * Runtime environment settings: the lobby server address, statistics backends and switches for
 * editor, screenshot and shortcut features. Other code reads the address, as GameConfig does for
 * its URLs. Two helpers forward save creation and level parsing to Progress and LevelConfig.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameSetup
{
	/// <summary>
	/// GameConfig derives URLs by appending paths to this value, so it needs its trailing slash.
	/// </summary>
	public string LobbyServerAddress = "http://127.0.0.1:8085/";
	public List<Race> AllowedRaces = new List<Race>();
	public bool allowScreenShots = true;
	public bool allowShortCuts = true;
	public bool editorEnabled = true;
	public bool fakeFriends;
	public bool levelUpdatesEnabled = true;
	public bool statisticEnabled = true;
	public List<StatisticsKind> statisticsKind = new List<StatisticsKind> { StatisticsKind.Splunk, StatisticsKind.PHP, StatisticsKind.Firebase };
	public int levelOfStatistic;
	public bool logAnalytics;
	public string ignoreIp = "0.0.0.0";
	public string splunkDomain = "127.0.0.1";
	public int splunkPort = 9997;

	public Progress CreateDefaultSave()
	{
		return Progress.CreateDefaultSave();
	}

	public LevelConfigAbstract DeserializeLevelConfig(string json, GameObject go, out LevelConfigAbstract rawLevel)
	{
		// Both the out parameter and the return value refer to the same deserialized object.
		rawLevel = LevelConfig.Deserialize(json, go);
		return rawLevel;
	}
}
