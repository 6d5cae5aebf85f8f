// Stand-in for ZPlayerPrefs (encrypted PlayerPrefs): keys are hashed and values AES-encrypted with a key
// derived from the password and salt given to Initialize, then kept in PlayerPrefs.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
	static byte[] key;

	public static void Initialize(string password, string salt)
	{
		key = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), 1000, HashAlgorithmName.SHA256, 32);
	}

	static string Name(string name)
	{
		using (var mac = new HMACSHA256(key)) return Convert.ToHexString(mac.ComputeHash(Encoding.UTF8.GetBytes(name)));
	}

	static void Set(string name, string value)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			byte[] plain = Encoding.UTF8.GetBytes(value), cipher = aes.EncryptCbc(plain, aes.IV);
			PlayerPrefs.SetString(Name(name), Convert.ToBase64String(aes.IV) + ":" + Convert.ToBase64String(cipher));
		}
	}

	static string Get(string name)
	{
		string stored = PlayerPrefs.GetString(Name(name));
		if (stored == "") return null;
		string[] parts = stored.Split(':');
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(parts[1]), Convert.FromBase64String(parts[0])));
		}
	}

	public static void SetInt(string name, int value) { Set(name, value.ToString(CultureInfo.InvariantCulture)); }
	public static void SetFloat(string name, float value) { Set(name, value.ToString("R", CultureInfo.InvariantCulture)); }
	public static void SetString(string name, string value) { Set(name, value); }
	public static int GetInt(string name, int fallback = 0) { string v = Get(name); return v == null ? fallback : int.Parse(v, CultureInfo.InvariantCulture); }
	public static float GetFloat(string name, float fallback = 0f) { string v = Get(name); return v == null ? fallback : float.Parse(v, CultureInfo.InvariantCulture); }
	public static string GetString(string name, string fallback = "") { return Get(name) ?? fallback; }
	public static void Save() { PlayerPrefs.Save(); }
	public static void DeleteAll() { PlayerPrefs.DeleteAll(); }
}
