/*
 * Encrypts strings with AES-CBC under a fixed key derived by SHA-256, producing Base64 of the IV
 * followed by the ciphertext; Decrypt splits that back apart.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class Encryption
{
	private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("Encryption"));

	public static string Sha1ToBase64(string source)
	{
		return Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes(source)));
	}

	public static string Encrypt(string plain)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = Key;
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV);
			byte[] result = new byte[aes.IV.Length + cipher.Length];
			aes.IV.CopyTo(result, 0);
			cipher.CopyTo(result, aes.IV.Length);
			return Convert.ToBase64String(result);
		}
	}

	public static string Decrypt(string encrypted)
	{
		byte[] data = Convert.FromBase64String(encrypted);
		using (Aes aes = Aes.Create())
		{
			aes.Key = Key;
			// The first 16 bytes are the IV, matching the AES block size that Encrypt writes as a
			// prefix.
			return Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(data, 16, data.Length - 16), new ReadOnlySpan<byte>(data, 0, 16)));
		}
	}

	public static string AutoDecryptJson(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		string trimmed = text.TrimStart();
		// Text starting with { or [ after leading whitespace is taken as plain JSON and returned
		// as given; anything else is decrypted.
		return trimmed.StartsWith("{") || trimmed.StartsWith("[") ? text : Decrypt(text);
	}
}
