// Decrypts the company server's answers: Base64 of AES-256-CBC with PKCS7 padding, UTF-8 text.
using System;
using System.Security.Cryptography;
using System.Text;

public class AESEncryption
{
	static readonly byte[] _key = Encoding.ASCII.GetBytes("HomelessDevilAESKey0123456789abc");
	static readonly byte[] _iv = Encoding.ASCII.GetBytes("HomelessDevil_IV");

	/// <summary>
	/// Returns an empty string for null or empty input and for any exception, such as bad Base64 or
	/// bad padding, so an empty result can't be told from an empty plaintext.
	/// </summary>
	public static string AES_decrypt(string input)
	{
		if (string.IsNullOrEmpty(input)) return "";
		try
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = _key;
				byte[] data = Convert.FromBase64String(input.Trim());
				return Encoding.UTF8.GetString(aes.DecryptCbc(data, _iv, PaddingMode.PKCS7));
			}
		}
		catch (Exception)
		{
			return "";
		}
	}
}
