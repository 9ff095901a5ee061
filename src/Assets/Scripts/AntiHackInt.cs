// An int kept masked in memory (xor with a per-value key); the all-zero default reads 0.
public struct AntiHackInt
{
	static uint _seed = 0x5bd1e995u;

	int m_key;
	int m_mask;

	public AntiHackInt(int value)
	{
		m_key = NextKey();
		m_mask = value ^ m_key;
	}

	public AntiHackInt(uint value) : this((int)value)
	{
	}

	public int Int
	{
		get { return m_mask ^ m_key; }
		set
		{
			if (m_key == 0) m_key = NextKey();
			m_mask = value ^ m_key;
		}
	}

	internal static int NextKey()
	{
		_seed ^= _seed << 13;
		_seed ^= _seed >> 17;
		_seed ^= _seed << 5;
		return (int)(_seed | 1u);
	}
}
