/*
 * Holds one board row as a list of CellConfig and converts it to and from JSON. The sized
 * constructor fills the row with default cells from LevelConfigBoard. DeserializeJson rebuilds the
 * cells from a "cells" array through CellConfig.DeserializeJson, and SerializeJson writes them
 * back in the same order.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

[Serializable]
public class Row {

	public List<CellConfig> cells;

	public Row() {}

	public Row(int rowNumber, int maxColumnCount)
	{
		cells = new List<CellConfig>();
		for(int i=0; i<maxColumnCount; ++i)
		{
			cells.Add(LevelConfigBoard.GetDefaultCell());
		}
	}

	public static Row Deserialize(String s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static Row DeserializeJson(JsonObject source) {
		if (source == null) return null;

		var config = new Row();
		var cellsArray = source.GetArray("cells");
		// Without a cells array, cells stays null, and SerializeJson then omits the key.
		if (cellsArray != null)
		{
			config.cells = new List<CellConfig>();
			foreach(var itemValue in cellsArray) {
				var cell = CellConfig.DeserializeJson(itemValue.Obj);
				config.cells.Add(cell);
			}
		}
		return config;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		JsonObject obj = new JsonObject();

		if (cells != null)
		{
			JSONArray jsonArray = new JSONArray();
			foreach(var item in cells) {
				if (item != null) {
					jsonArray.Add(item.SerializeJson());
				} else {
					// A null cell is written as a JSON null, so later cells keep their column
					// positions.
					jsonArray.Add(new JSONValue((JsonObject)null));
				}
			}
			obj.Add("cells", jsonArray);
		}
		return obj;
	}
}
