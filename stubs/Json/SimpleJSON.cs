// Stands in for SimpleJSON: JSON.Parse gives a JSONNode (null for empty or bad text) read by index or key; (string)node gives its value (null when missing).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		JsonElement m_element;

		public JSONNode(JsonElement element)
		{
			m_element = element;
		}

		public virtual JSONNode this[int aIndex]
		{
			get
			{
				// A miss gives null here; SimpleJSON arrays and objects give a JSONLazyCreator
				// that only equals null, so chained lookups past a miss throw only in this stub.
				if (m_element.ValueKind != JsonValueKind.Array || aIndex < 0 || aIndex >= m_element.GetArrayLength())
					return null;
				return new JSONNode(m_element[aIndex]);
			}
		}

		public virtual JSONNode this[string aKey]
		{
			get
			{
				JsonElement value;
				if (m_element.ValueKind != JsonValueKind.Object || !m_element.TryGetProperty(aKey, out value))
					return null;
				return new JSONNode(value);
			}
		}

		public virtual int Count
		{
			get
			{
				if (m_element.ValueKind == JsonValueKind.Array)
					return m_element.GetArrayLength();
				if (m_element.ValueKind == JsonValueKind.Object)
				{
					int n = 0;
					foreach (JsonProperty p in m_element.EnumerateObject())
						n++;
					return n;
				}
				return 0;
			}
		}

		public string Value
		{
			get
			{
				if (m_element.ValueKind == JsonValueKind.String)
					return m_element.GetString();
				if (m_element.ValueKind == JsonValueKind.Null)
					return "";
				return m_element.GetRawText();
			}
		}

		public static implicit operator string(JSONNode d)
		{
			return ReferenceEquals(d, null) ? null : d.Value;
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(aJSON))
					return new JSONNode(doc.RootElement.Clone());
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
