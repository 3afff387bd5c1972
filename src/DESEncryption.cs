using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Triple DES for SecurePlayerPrefs, keyed by the first 24 bytes of the password's SHA-256. Each
/// text gets a fresh IV, written before the cipher text and also encrypted in front of the text,
/// so decrypting with another password is told apart by the IV not coming back.
/// </summary>
public class DESEncryption {

	public string Encrypt(string text, string password) {
		using (TripleDES des = TripleDES.Create()) {
			des.Key = key(password);
			byte[] iv = des.IV;
			byte[] plain = new byte[iv.Length + Encoding.UTF8.GetByteCount(text)];
			iv.CopyTo(plain, 0);
			Encoding.UTF8.GetBytes(text, 0, text.Length, plain, iv.Length);
			byte[] cipher = des.EncryptCbc(plain, iv);
			byte[] result = new byte[iv.Length + cipher.Length];
			iv.CopyTo(result, 0);
			cipher.CopyTo(result, iv.Length);
			return Convert.ToBase64String(result);
		}
	}

	/// <summary>
	/// False, with text null, for a wrong password or anything that is no cipher text of Encrypt.
	/// </summary>
	public bool TryDecrypt(string cipherText, string password, out string text) {
		text = null;
		try {
			byte[] data = Convert.FromBase64String(cipherText);
			using (TripleDES des = TripleDES.Create()) {
				des.Key = key(password);
				int ivLength = des.BlockSize / 8;
				byte[] iv = new byte[ivLength];
				Array.Copy(data, iv, ivLength);
				byte[] plain = des.DecryptCbc(new ReadOnlySpan<byte>(data, ivLength, data.Length - ivLength), iv);
				if (!new ReadOnlySpan<byte>(plain, 0, ivLength).SequenceEqual(iv)) {
					return false;
				}
				text = Encoding.UTF8.GetString(plain, ivLength, plain.Length - ivLength);
				return true;
			}
		} catch (Exception) {
			return false;
		}
	}

	private static byte[] key(string password) {
		return SHA256.HashData(Encoding.UTF8.GetBytes(password))[..24];
	}
}
