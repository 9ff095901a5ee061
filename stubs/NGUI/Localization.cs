// Stands in for NGUI's Localization (with the game's Get(key, args)): reads Resources/Localization, KEY + one column per language.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string[]> m_rows;
	static string[] m_header;
	static string m_language = "English";
	static int m_column = -1;

	public static string language
	{
		get { return m_language; }
		set
		{
			m_language = value;
			m_column = -1;
		}
	}

	static void Load()
	{
		m_rows = new Dictionary<string, string[]>();
		m_header = new string[0];
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null)
			return;
		string[] lines = asset.text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			if (line.Length == 0)
				continue;
			// Splits cells on tabs only, while NGUI's own Localization.csv is comma-separated.
			string[] cells = line.Split('\t');
			for (int c = 1; c < cells.Length; c++)
				cells[c] = cells[c].Replace("\\n", "\n");
			if (m_header.Length == 0)
				m_header = cells;
			else
				m_rows[cells[0]] = cells;
		}
	}

	public static string Get(string key, params object[] args)
	{
		if (m_rows == null)
			Load();
		if (m_column < 0)
			m_column = Array.IndexOf(m_header, m_language);
		string[] cells;
		if (key == null || m_column < 1 || !m_rows.TryGetValue(key, out cells) || m_column >= cells.Length)
			return key;
		if (args == null || args.Length == 0)
			return cells[m_column];
		return string.Format(cells[m_column], args);
	}
}
