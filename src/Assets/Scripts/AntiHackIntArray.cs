// A fixed-size int array kept masked in memory, with the JSON form "[1,2,3]" used by the saves.
using System;
using System.Text;

public class AntiHackIntArray
{
	int m_key;
	int[] m_mask;

	public AntiHackIntArray(int size)
	{
		m_key = AntiHackInt.NextKey();
		m_mask = new int[size];
		for (int i = 0; i < size; i++) m_mask[i] = m_key;
	}

	public int GetSize()
	{
		return m_mask.Length;
	}

	public int At(int index)
	{
		return m_mask[index] ^ m_key;
	}

	public void SetAt(int index, int value)
	{
		m_mask[index] = value ^ m_key;
	}

	public void SetAt(int[] values)
	{
		for (int i = 0; i < m_mask.Length; i++)
			SetAt(i, (values != null && i < values.Length) ? values[i] : 0);
	}

	public int[] ToIntArray()
	{
		int[] result = new int[m_mask.Length];
		for (int i = 0; i < result.Length; i++) result[i] = At(i);
		return result;
	}

	public string ToJsonString()
	{
		StringBuilder sb = new StringBuilder("[");
		for (int i = 0; i < m_mask.Length; i++)
		{
			if (i > 0) sb.Append(',');
			sb.Append(At(i));
		}
		return sb.Append(']').ToString();
	}

	// Reads ToJsonString's form; keeps the declared size (extra values are dropped, missing ones stay).
	public void SetArray(string json)
	{
		if (string.IsNullOrEmpty(json)) return;
		string[] parts = json.Trim().TrimStart('[').TrimEnd(']').Split(',');
		for (int i = 0; i < parts.Length && i < m_mask.Length; i++)
		{
			double v;
			if (double.TryParse(parts[i].Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v))
				SetAt(i, Convert.ToInt32(v));
		}
	}
}
