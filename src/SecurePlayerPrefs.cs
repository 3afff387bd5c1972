/*
 * Wraps PlayerPrefs so that each key is stored under its MD5 hex digest and each value as text
 * encrypted by DESEncryption with the shared password. Ints are saved as their decimal string.
 * Getters hash the key the same way, return 0 or an empty string when it is absent, and otherwise
 * decrypt the stored text, which GetInt then parses.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public static class SecurePlayerPrefs {

	public static string password = "YOUR_PASSWORD_HERE";

	public static void SetString(string key, string value) {

		var DES = new DESEncryption ();
	
		string keyCrypt = GenerateMD5 (key);
		string valueCrypt = DES.Encrypt (value, password);

		PlayerPrefs.SetString (keyCrypt, valueCrypt);
	}

	public static void SetInt(string key, int value) {

		var DES = new DESEncryption ();
		
		string keyCrypt = GenerateMD5 (key);
		string valueCrypt = DES.Encrypt (value.ToString(), password);

		PlayerPrefs.SetString (keyCrypt, valueCrypt);
	}

	public static int GetInt(string key) {
		string keyCrypt = GenerateMD5 (key);

		if (PlayerPrefs.HasKey (keyCrypt)) {

			var DES = new DESEncryption ();
			string encryptedValue = PlayerPrefs.GetString (keyCrypt);
			string originaValString;

			DES.TryDecrypt (encryptedValue, password, out originaValString);


			return int.Parse(originaValString);
		} else {
			return 0;
		}
	}

	public static string GetString(string key) {
		string keyCrypt = GenerateMD5 (key);

		if (PlayerPrefs.HasKey (keyCrypt)) {

			var DES = new DESEncryption ();
			string encryptedValue = PlayerPrefs.GetString (keyCrypt);
			string originaValString;

			DES.TryDecrypt (encryptedValue, password, out originaValString);


			return originaValString;
		} else {
			return String.Empty;
		}
	}

	/// <summary>
	/// Checks the hashed key first, so the default is returned only when nothing was stored under
	/// that key.
	/// </summary>
	public static string GetString(string key, string defaultValue) {
		if (HasKey(key))
		{
			return GetString (key);
		}

		return defaultValue;
	}

	public static bool HasKey(string key) {
		string keyCrypt = GenerateMD5 (key);
	return PlayerPrefs.HasKey (keyCrypt);
	}

	/// <summary>
	/// Returns 32 uppercase hex characters, two per byte of the 16-byte hash. The same key always
	/// yields the same name, so each getter finds what the matching setter wrote.
	/// </summary>
	private static string GenerateMD5(string text) {

		var md5 = MD5.Create ();
		byte[] inputBytes = Encoding.UTF8.GetBytes(text);
		byte[] hash = md5.ComputeHash(inputBytes);

		var sb = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			sb.Append(hash[i].ToString("X2"));
		}

		return sb.ToString();

	}
}
