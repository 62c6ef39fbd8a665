/*
 * Packs a batch of statistics and a user id into one JSON message of type GameUpdate.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class GameUpdate
{
	public List<GameStat> stats;
	public string uid;

	public GameUpdate(List<GameStat> stats, string uid)
	{
		// Copies the list, so later changes to the caller's list do not alter this update.
		this.stats = new List<GameStat>(stats);
		this.uid = uid ?? string.Empty;
	}

	public string Serialize()
	{
		JSONArray list = new JSONArray();
		foreach (GameStat stat in stats)
		{
			list.Add(stat.SerializeJson());
		}
		return new JsonObject { { "_t", "GameUpdate" }, { "uid", uid }, { "stats", list } }.ToString();
	}
}
