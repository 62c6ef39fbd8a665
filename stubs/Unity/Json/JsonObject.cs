// Stand-in for Boomlagoon.JSON.JsonObject (this variant's name for JSONObject): keyed JSON values in insertion order.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Boomlagoon.JSON
{
	public class JsonObject : IEnumerable<KeyValuePair<string, JSONValue>>
	{
		readonly List<string> keys = new List<string>();
		readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

		public JsonObject()
		{
		}

		public JsonObject(IDictionary<string, string> pairs)
		{
			foreach (var pair in pairs)
				Add(pair.Key, pair.Value);
		}

		public static JsonObject Parse(string jsonString)
		{
			var value = JSONValue.Parse(jsonString);
			return value == null ? null : value.Obj;
		}

		public void Add(string key, JSONValue value)
		{
			if (!values.ContainsKey(key))
				keys.Add(key);
			values[key] = value;
		}

		public bool ContainsKey(string key)
		{
			return values.ContainsKey(key);
		}

		public IEnumerable<string> GetKeys()
		{
			return keys;
		}

		public JSONValue GetValue(string key)
		{
			JSONValue value;
			values.TryGetValue(key, out value);
			return value;
		}

		public string GetString(string key)
		{
			var value = GetValue(key);
			return value == null ? string.Empty : value.Str;
		}

		public long GetLong(string key)
		{
			var value = GetValue(key);
			return value == null ? 0 : value.Long;
		}

		public bool GetBoolean(string key)
		{
			var value = GetValue(key);
			return value != null && value.Boolean;
		}

		public JsonObject GetObject(string key)
		{
			var value = GetValue(key);
			return value == null ? null : value.Obj;
		}

		public JSONArray GetArray(string key)
		{
			var value = GetValue(key);
			return value == null ? null : value.Array;
		}

		public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
		{
			return keys.Select(k => new KeyValuePair<string, JSONValue>(k, values[k])).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public override string ToString()
		{
			var sb = new StringBuilder("{");
			foreach (var key in keys)
			{
				if (sb.Length > 1)
					sb.Append(',');
				sb.Append(JSONValue.Quote(key)).Append(':').Append(values[key] == null ? "null" : values[key].ToString());
			}
			return sb.Append('}').ToString();
		}
	}
}
