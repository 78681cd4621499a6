// The encoding of the API protocol and the save files: AES-256-CBC over UTF-8 text, written as Base64.
using System;
using System.Security.Cryptography;
using System.Text;

namespace VisEncRyption
{
	/// <summary>
	/// The two strings the caller passes make the cipher: the key is the SHA-256 of key2 and the IV
	/// the MD5 of key1, so encrypting and decrypting with the same pair gives the text back.
	/// </summary>
	public static class AESEncryption
	{
		public static string AES_encrypt(string key1, string key2, string text)
		{
			using (Aes aes = Create(key1, key2))
			using (ICryptoTransform enc = aes.CreateEncryptor())
			{
				byte[] plain = Encoding.UTF8.GetBytes(text ?? string.Empty);
				return Convert.ToBase64String(enc.TransformFinalBlock(plain, 0, plain.Length));
			}
		}

		public static string AES_decrypt(string key1, string key2, string text)
		{
			using (Aes aes = Create(key1, key2))
			using (ICryptoTransform dec = aes.CreateDecryptor())
			{
				byte[] cipher = Convert.FromBase64String(text.Trim());
				return Encoding.UTF8.GetString(dec.TransformFinalBlock(cipher, 0, cipher.Length));
			}
		}

		private static Aes Create(string key1, string key2)
		{
			Aes aes = Aes.Create();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			using (SHA256 sha = SHA256.Create())
			{
				aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key2 ?? string.Empty));
			}
			using (MD5 md5 = MD5.Create())
			{
				aes.IV = md5.ComputeHash(Encoding.UTF8.GetBytes(key1 ?? string.Empty));
			}
			return aes;
		}
	}
}
