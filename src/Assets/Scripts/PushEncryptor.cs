// Light string obfuscation for saved values: Base64 of the UTF-8 bytes xor-ed with a cycling key.
using System;
using System.Text;

public class PushEncryptor
{
	static readonly byte[] _key = Encoding.ASCII.GetBytes("HomelessDevilPush");

	public static string Encrypt(string plain)
	{
		if (plain == null) return "";
		return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(plain)));
	}

	public static string Decrypt(string cipher)
	{
		if (string.IsNullOrEmpty(cipher)) return "";
		try
		{
			return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(cipher)));
		}
		catch (FormatException)
		{
			return "";
		}
	}

	static byte[] Xor(byte[] data)
	{
		for (int i = 0; i < data.Length; i++) data[i] ^= _key[i % _key.Length];
		return data;
	}
}
