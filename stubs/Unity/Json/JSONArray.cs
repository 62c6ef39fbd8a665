// Stand-in for Boomlagoon.JSON.JSONArray: a list of JSON values.
using System.Collections;
using System.Collections.Generic;

namespace Boomlagoon.JSON
{
	public class JSONArray : IEnumerable<JSONValue>
	{
		readonly List<JSONValue> values = new List<JSONValue>();

		public static JSONArray Parse(string jsonString)
		{
			var value = JSONValue.Parse(jsonString);
			return value == null ? null : value.Array;
		}

		public int Length
		{
			get { return values.Count; }
		}

		public void Add(JSONValue value)
		{
			values.Add(value);
		}

		public IEnumerator<JSONValue> GetEnumerator()
		{
			return values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return values.GetEnumerator();
		}

		public override string ToString()
		{
			var parts = new List<string>();
			foreach (var value in values)
				parts.Add(value == null ? "null" : value.ToString());
			return "[" + string.Join(",", parts) + "]";
		}
	}
}
