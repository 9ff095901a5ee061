// A long kept masked in memory (xor with a per-value key); the all-zero default reads 0.
public struct AntiHackLong
{
	long m_key;
	long m_mask;

	public AntiHackLong(long value)
	{
		m_key = NewKey();
		m_mask = value ^ m_key;
	}

	public AntiHackLong(ulong value) : this((long)value)
	{
	}

	public long Long
	{
		get { return m_mask ^ m_key; }
		set
		{
			if (m_key == 0) m_key = NewKey();
			m_mask = value ^ m_key;
		}
	}

	static long NewKey()
	{
		return ((long)AntiHackInt.NextKey() << 32) ^ (uint)AntiHackInt.NextKey();
	}
}
