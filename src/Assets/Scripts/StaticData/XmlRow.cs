// One <Node> row of a Resources/Data table (the XML layout of Data/HLItemGrade: <Root><Node><Field>value</Field>...</Node>...</Root>).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

namespace StaticData
{
	/// <summary>
	/// Holds one row's fields as trimmed strings, looked up by element name. The typed getters turn
	/// a missing or empty field into 0, an empty string or white.
	/// </summary>
	public class XmlRow
	{
		Dictionary<string, string> m_values = new Dictionary<string, string>();

		public static List<XmlRow> Load(string name)
		{
			List<XmlRow> rows = new List<XmlRow>();
			TextAsset text = Resources.Load<TextAsset>("Data/" + name);
			// A missing table asset gives an empty list, so the table that asked for it simply
			// stays empty.
			if(text == null) return rows;

			XmlDocument doc = new XmlDocument();
			// Malformed XML makes LoadXml throw, and the exception leaves the calling table
			// constructor.
			doc.LoadXml(text.text);
			foreach(XmlNode node in doc.DocumentElement.ChildNodes) {
				// Only direct <Node> children of the root become rows; other elements and comment
				// nodes are skipped.
				if(node.Name != "Node") continue;
				XmlRow row = new XmlRow();
				foreach(XmlNode field in node.ChildNodes) {
					// Text and comments between fields are ignored, and a field name that appears
					// twice keeps its last value.
					if(field.NodeType == XmlNodeType.Element) row.m_values[field.Name] = field.InnerText.Trim();
				}
				rows.Add(row);
			}
			return rows;
		}

		public string Str(string key) {
			string v;
			return m_values.TryGetValue(key, out v) ? v : string.Empty;
		}

		public int Int(string key) {
			string v = Str(key);
			// Text that is present but not an integer, such as "1.5" or "abc", makes int.Parse
			// throw. InvariantCulture keeps parsing the same on every device locale.
			return v.Length == 0 ? 0 : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public long Long(string key) {
			string v = Str(key);
			return v.Length == 0 ? 0L : long.Parse(v, CultureInfo.InvariantCulture);
		}

		// buff types are written by name (GameDefine.eBuffType), stored as int
		public int Buff(string key) {
			string v = Str(key);
			return v.Length == 0 ? 0 : (int)(GameDefine.eBuffType)Enum.Parse(typeof(GameDefine.eBuffType), v);
		}

		// "r,g,b" in 0..1
		public Color Rgb(string key) {
			string[] c = Str(key).Split(',');
			// A missing field splits into one empty part and so gives white; a fourth part is
			// ignored, so alpha stays 1.
			if(c.Length < 3) return Color.white;
			return new Color(float.Parse(c[0], CultureInfo.InvariantCulture), float.Parse(c[1], CultureInfo.InvariantCulture), float.Parse(c[2], CultureInfo.InvariantCulture));
		}
	}
}
