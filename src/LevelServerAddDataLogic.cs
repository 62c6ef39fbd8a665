/*
 * Converts level data to and from JSON with Boomlagoon.JSON. LevelUpdateInfo maps level keys to
 * integers under a version number and can be read and written. ServerLevelInfo maps level indexes
 * to rates and is only written out. Both outputs carry a "_t" field holding the type name.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;


public class LevelUpdateInfo
{
    public int version;

    public Dictionary<string, int> levels = new Dictionary<string, int>();


    public static LevelUpdateInfo Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static LevelUpdateInfo DeserializeJson(JsonObject source)
    {
        // A null object yields null rather than an empty instance.
        if (source == null) return null;

        LevelUpdateInfo obj = new LevelUpdateInfo();
        // JSON numbers are read as long and cast to int, so values outside the int range wrap.
        obj.version = (int)source.GetLong("version");
        JsonObject levelsObj = source.GetObject("levels");
        // Without a "levels" object, the field keeps its empty default dictionary.
        if (levelsObj != null)
        {
            obj.levels = new Dictionary<string, int>();
            foreach (KeyValuePair<string, JSONValue> pair in levelsObj)
            {
                String key = pair.Key;
                int value = (int)pair.Value.Long;
                obj.levels.Add(key, value);
            }
        }
        return obj;
    }

    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public Boomlagoon.JSON.JsonObject SerializeJson()
    {
        JsonObject obj = new JsonObject();
        obj.Add("_t", "LevelUpdateInfo");
        // A version of 0 is left out, while levels are always written, even as an empty object.
        if (this.version != 0)
        {
            obj.Add("version", (long)this.version);
        }
        if (this.levels != null)
        {
            JsonObject levelsObject = new JsonObject();
            foreach (KeyValuePair<string, int> pair in levels)
            {
                levelsObject.Add(pair.Key.ToString(), (long)pair.Value);
            }
            obj.Add("levels", levelsObject);
        }
        return obj;
    }
}
public class ServerLevelInfo
{
    public Dictionary<int, float> levelWinLoseRate = new Dictionary<int, float>();

    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public Boomlagoon.JSON.JsonObject SerializeJson()
    {
        JsonObject obj = new JsonObject();
        obj.Add("_t", "ServerLevelInfo");
        if (this.levelWinLoseRate != null)
        {
            JsonObject levelsObject = new JsonObject();
            foreach (KeyValuePair<int, float> pair in levelWinLoseRate)
            {
                // Keys become decimal strings, and rates are written as invariant-culture strings,
                // so 0.5 is always "0.5" whatever the device locale.
                levelsObject.Add(pair.Key.ToString(), pair.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            obj.Add("levelWinLoseRate", levelsObject);
        }
        return obj;
    }
}
