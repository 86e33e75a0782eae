// Stand-in for the SecurePlayerPrefs plugin: each value is kept under its raw key in PlayerPrefs,
// encrypted with AES-GCM under SHA-256 of the caller's password. A value that is missing, or that
// was written with another password, reads as the default.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class SecurePlayerPrefs
{
	private const int NonceSize = 12;
	private const int TagSize = 16;

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static int GetInt(string key, int defaultValue, string password)
	{
		int value;
		return int.TryParse(Read(key, password), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public static void SetInt(string key, int value, string password)
	{
		SetString(key, value.ToString(CultureInfo.InvariantCulture), password);
	}

	public static long GetLong(string key, long defaultValue, string password)
	{
		long value;
		return long.TryParse(Read(key, password), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public static void SetLong(string key, long value, string password)
	{
		SetString(key, value.ToString(CultureInfo.InvariantCulture), password);
	}

	public static void SetFloat(string key, float value, string password)
	{
		SetString(key, value.ToString(CultureInfo.InvariantCulture), password);
	}

	public static string GetString(string key, string defaultValue, string password)
	{
		string value = Read(key, password);
		return value != null ? value : defaultValue;
	}

	public static void SetString(string key, string value, string password)
	{
		byte[] plain = Encoding.UTF8.GetBytes(value);
		byte[] stored = new byte[NonceSize + TagSize + plain.Length];
		Span<byte> nonce = stored.AsSpan(0, NonceSize);
		RandomNumberGenerator.Fill(nonce);
		using (AesGcm aes = new AesGcm(Key(password), TagSize)) {
			aes.Encrypt(nonce, plain, stored.AsSpan(NonceSize + TagSize), stored.AsSpan(NonceSize, TagSize));
		}
		PlayerPrefs.SetString(key, Convert.ToBase64String(stored));
	}

	// The plain text, or null when the key is missing or the password does not open it.
	private static string Read(string key, string password)
	{
		if (!PlayerPrefs.HasKey(key)) {
			return null;
		}
		try {
			byte[] stored = Convert.FromBase64String(PlayerPrefs.GetString(key, string.Empty));
			if (stored.Length < NonceSize + TagSize) {
				return null;
			}
			byte[] plain = new byte[stored.Length - NonceSize - TagSize];
			using (AesGcm aes = new AesGcm(Key(password), TagSize)) {
				aes.Decrypt(stored.AsSpan(0, NonceSize), stored.AsSpan(NonceSize + TagSize), stored.AsSpan(NonceSize, TagSize), plain);
			}
			return Encoding.UTF8.GetString(plain);
		} catch (FormatException) {
			return null;
		} catch (CryptographicException) {
			return null;
		}
	}

	private static byte[] Key(string password)
	{
		return SHA256.HashData(Encoding.UTF8.GetBytes(password));
	}
}
