// Stands in for MiniJSON: objects come back as Dictionary<string, object>, arrays as List<object>, whole numbers as long, others as double.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return ToObject(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						dict[p.Name] = ToObject(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(ToObject(item));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l))
						return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static string Serialize(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object obj)
		{
			// Strings are escaped by System.Text.Json, which also escapes characters such as < > &
			// that MiniJSON writes as they are; both forms decode to the same text.
			if (obj == null)
				sb.Append("null");
			else if (obj is string || obj is char)
				sb.Append(JsonSerializer.Serialize(obj.ToString()));
			else if (obj is bool)
				sb.Append((bool)obj ? "true" : "false");
			else if (obj is IDictionary)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in (IDictionary)obj)
				{
					if (!first)
						sb.Append(',');
					first = false;
					Write(sb, entry.Key.ToString());
					sb.Append(':');
					Write(sb, entry.Value);
				}
				sb.Append('}');
			}
			else if (obj is IList)
			{
				sb.Append('[');
				bool first = true;
				foreach (object item in (IList)obj)
				{
					if (!first)
						sb.Append(',');
					first = false;
					Write(sb, item);
				}
				sb.Append(']');
			}
			else if (obj is float)
				sb.Append(((float)obj).ToString("R", CultureInfo.InvariantCulture));
			else if (obj is double || obj is decimal || obj is int || obj is uint || obj is long || obj is ulong
				|| obj is short || obj is ushort || obj is byte || obj is sbyte)
				sb.Append(Convert.ToString(obj, CultureInfo.InvariantCulture));
			else
				Write(sb, obj.ToString());
		}
	}
}
