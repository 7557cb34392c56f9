using System;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// AES-GCM for the stored progress values. The key is SHA-256 of the secret; the text is Base64 of
/// nonce (12 bytes) | tag (16 bytes) | cipher text.
/// </summary>
public static class Crypto {

	private const int NonceSize = 12;
	private const int TagSize = 16;

	private static byte[] Key (string sharedSecret) {
		return SHA256.HashData (Encoding.UTF8.GetBytes (sharedSecret ?? string.Empty));
	}

	public static string EncryptStringAES (string plainText, string sharedSecret) {
		if (string.IsNullOrEmpty (plainText)) {
			return string.Empty;
		}

		byte[] plain = Encoding.UTF8.GetBytes (plainText);
		byte[] nonce = new byte[NonceSize];
		RandomNumberGenerator.Fill (nonce);
		byte[] tag = new byte[TagSize];
		byte[] cipher = new byte[plain.Length];

		using (AesGcm aes = new AesGcm (Key (sharedSecret), TagSize)) {
			aes.Encrypt (nonce, plain, cipher, tag);
		}

		byte[] all = new byte[NonceSize + TagSize + cipher.Length];
		Buffer.BlockCopy (nonce, 0, all, 0, NonceSize);
		Buffer.BlockCopy (tag, 0, all, NonceSize, TagSize);
		Buffer.BlockCopy (cipher, 0, all, NonceSize + TagSize, cipher.Length);
		return Convert.ToBase64String (all);
	}

	public static string DecryptStringAES (string cipherText, string sharedSecret) {
		// an unset preference reads as ""
		if (string.IsNullOrEmpty (cipherText)) {
			return string.Empty;
		}

		// Any failure (bad Base64, too short, tag mismatch = tampered) gives "0": UserPrefs.getInt
		// converts it to 0, _getFromRom takes it as an empty list and setInt sees it differ from
		// the cached value, so a tampered value reads as 0 everywhere.
		try {
			byte[] all = Convert.FromBase64String (cipherText);
			if (all.Length < NonceSize + TagSize) {
				return "0";
			}

			byte[] nonce = new byte[NonceSize];
			byte[] tag = new byte[TagSize];
			byte[] cipher = new byte[all.Length - NonceSize - TagSize];
			Buffer.BlockCopy (all, 0, nonce, 0, NonceSize);
			Buffer.BlockCopy (all, NonceSize, tag, 0, TagSize);
			Buffer.BlockCopy (all, NonceSize + TagSize, cipher, 0, cipher.Length);
			byte[] plain = new byte[cipher.Length];

			using (AesGcm aes = new AesGcm (Key (sharedSecret), TagSize)) {
				aes.Decrypt (nonce, cipher, tag, plain);
			}
			return Encoding.UTF8.GetString (plain);
		} catch (Exception) {
			return "0";
		}
	}
}
