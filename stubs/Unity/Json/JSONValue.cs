// Stand-in for Boomlagoon.JSON.JSONValue (this variant with Long/Ulong numbers): one JSON value, its parser and writer.
using System;
using System.Globalization;
using System.Text;

namespace Boomlagoon.JSON
{
	public enum JSONValueType
	{
		String,
		Number,
		Long,
		Ulong,
		Object,
		Array,
		Boolean,
		Null
	}

	public class JSONValue
	{
		ulong ulongValue;
		double number;
		long longValue;

		public JSONValueType Type { get; private set; }
		public string Str { get; private set; }
		public JsonObject Obj { get; private set; }
		public JSONArray Array { get; private set; }
		public bool Boolean { get; private set; }

		public double Number
		{
			get { return Type == JSONValueType.Long ? longValue : Type == JSONValueType.Ulong ? ulongValue : number; }
		}

		public long Long
		{
			get { return Type == JSONValueType.Number ? (long)number : Type == JSONValueType.Ulong ? unchecked((long)ulongValue) : longValue; }
		}

		public JSONValue(JSONValueType type)
		{
			Type = type;
		}

		public JSONValue(string str)
		{
			Type = str == null ? JSONValueType.Null : JSONValueType.String;
			Str = str;
		}

		public JSONValue(double number)
		{
			Type = JSONValueType.Number;
			this.number = number;
		}

		public JSONValue(long number)
		{
			Type = JSONValueType.Long;
			longValue = number;
		}

		public JSONValue(ulong number)
		{
			Type = JSONValueType.Ulong;
			ulongValue = number;
		}

		public JSONValue(JsonObject obj)
		{
			Type = obj == null ? JSONValueType.Null : JSONValueType.Object;
			Obj = obj;
		}

		public JSONValue(JSONArray array)
		{
			Type = array == null ? JSONValueType.Null : JSONValueType.Array;
			Array = array;
		}

		public JSONValue(bool boolean)
		{
			Type = JSONValueType.Boolean;
			Boolean = boolean;
		}

		public static implicit operator JSONValue(string str)
		{
			return new JSONValue(str);
		}

		public static implicit operator JSONValue(long number)
		{
			return new JSONValue(number);
		}

		public static implicit operator JSONValue(JsonObject obj)
		{
			return new JSONValue(obj);
		}

		public static implicit operator JSONValue(JSONArray array)
		{
			return new JSONValue(array);
		}

		public static implicit operator JSONValue(bool boolean)
		{
			return new JSONValue(boolean);
		}

		public override string ToString()
		{
			switch (Type)
			{
				case JSONValueType.String:
					return Quote(Str);
				case JSONValueType.Number:
					return number.ToString("R", CultureInfo.InvariantCulture);
				case JSONValueType.Long:
					return longValue.ToString(CultureInfo.InvariantCulture);
				case JSONValueType.Ulong:
					return ulongValue.ToString(CultureInfo.InvariantCulture);
				case JSONValueType.Object:
					return Obj.ToString();
				case JSONValueType.Array:
					return Array.ToString();
				case JSONValueType.Boolean:
					return Boolean ? "true" : "false";
			}
			return "null";
		}

		internal static string Quote(string s)
		{
			var sb = new StringBuilder("\"");
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			return sb.Append('"').ToString();
		}

		// Reads one value at s[i], leaving i after it; throws FormatException on bad input.
		internal static JSONValue Read(string s, ref int i)
		{
			Skip(s, ref i);
			if (i >= s.Length)
				throw new FormatException("Unexpected end of JSON");
			char c = s[i];
			if (c == '{')
			{
				var obj = new JsonObject();
				i++;
				Skip(s, ref i);
				if (s[i] == '}')
				{
					i++;
					return obj;
				}
				while (true)
				{
					Skip(s, ref i);
					string key = ReadString(s, ref i);
					Skip(s, ref i);
					Expect(s, ref i, ':');
					obj.Add(key, Read(s, ref i));
					Skip(s, ref i);
					if (s[i++] == '}')
						return obj;
					if (s[i - 1] != ',')
						throw new FormatException("Expected , or } at " + (i - 1));
				}
			}
			if (c == '[')
			{
				var array = new JSONArray();
				i++;
				Skip(s, ref i);
				if (s[i] == ']')
				{
					i++;
					return array;
				}
				while (true)
				{
					array.Add(Read(s, ref i));
					Skip(s, ref i);
					if (s[i++] == ']')
						return array;
					if (s[i - 1] != ',')
						throw new FormatException("Expected , or ] at " + (i - 1));
				}
			}
			if (c == '"')
				return new JSONValue(ReadString(s, ref i));
			foreach (var word in new[] { "true", "false", "null" })
			{
				if (string.CompareOrdinal(s, i, word, 0, word.Length) == 0)
				{
					i += word.Length;
					return word == "null" ? new JSONValue(JSONValueType.Null) : new JSONValue(word == "true");
				}
			}
			int start = i;
			while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0)
				i++;
			string text = s.Substring(start, i - start);
			long l;
			ulong u;
			if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
				return new JSONValue(l);
			if (ulong.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out u))
				return new JSONValue(u);
			return new JSONValue(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
		}

		static string ReadString(string s, ref int i)
		{
			Expect(s, ref i, '"');
			var sb = new StringBuilder();
			while (s[i] != '"')
			{
				char c = s[i++];
				if (c == '\\')
				{
					c = s[i++];
					switch (c)
					{
						case 'b': c = '\b'; break;
						case 'f': c = '\f'; break;
						case 'n': c = '\n'; break;
						case 'r': c = '\r'; break;
						case 't': c = '\t'; break;
						case 'u':
							c = (char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber);
							i += 4;
							break;
					}
				}
				sb.Append(c);
			}
			i++;
			return sb.ToString();
		}

		static void Skip(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
				i++;
		}

		static void Expect(string s, ref int i, char c)
		{
			if (i >= s.Length || s[i] != c)
				throw new FormatException("Expected " + c + " at " + i);
			i++;
		}

		// Parses a whole text; null when it is not valid JSON.
		internal static JSONValue Parse(string s)
		{
			if (s == null)
				return null;
			try
			{
				int i = 0;
				var value = Read(s, ref i);
				Skip(s, ref i);
				return i == s.Length ? value : null;
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
