// Stand-in for the global JSON helper class: decodes to Hashtable/ArrayList/double/string/bool/null and encodes them back.
using System;
using System.Collections;
using Boomlagoon.JSON;

public static class JSON
{
	// Returns null when the text is not valid JSON.
	public static object JsonDecode(string json)
	{
		return ToObject(JSONValue.Parse(json));
	}

	public static string JsonEncode(object json)
	{
		return ToValue(json).ToString();
	}

	static object ToObject(JSONValue value)
	{
		if (value == null)
			return null;
		switch (value.Type)
		{
			case JSONValueType.Object:
				var table = new Hashtable();
				foreach (var pair in value.Obj)
					table[pair.Key] = ToObject(pair.Value);
				return table;
			case JSONValueType.Array:
				var list = new ArrayList();
				foreach (var item in value.Array)
					list.Add(ToObject(item));
				return list;
			case JSONValueType.String:
				return value.Str;
			case JSONValueType.Boolean:
				return value.Boolean;
			case JSONValueType.Null:
				return null;
		}
		return value.Number;
	}

	static JSONValue ToValue(object o)
	{
		if (o == null)
			return new JSONValue(JSONValueType.Null);
		if (o is string || o is Enum)
			return o.ToString();
		if (o is bool)
			return (bool)o;
		if (o is IDictionary)
		{
			var obj = new JsonObject();
			foreach (DictionaryEntry entry in (IDictionary)o)
				obj.Add(entry.Key.ToString(), ToValue(entry.Value));
			return obj;
		}
		if (o is IEnumerable)
		{
			var array = new JSONArray();
			foreach (var item in (IEnumerable)o)
				array.Add(ToValue(item));
			return array;
		}
		if (o is ulong)
			return new JSONValue((ulong)o);
		if (o is float || o is double || o is decimal)
			return new JSONValue(Convert.ToDouble(o));
		return Convert.ToInt64(o);
	}
}
