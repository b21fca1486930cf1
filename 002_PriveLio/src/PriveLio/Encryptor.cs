/*
 * Encrypts request parameters: AES with a key from the SHA-256 of the bundle identifier and a zero
 * IV, as Base64.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace PriveLio
{
	public static class Encryptor
	{
		public static string Encrypt(string text)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(NativeInterface.GetBundleIdentifier()));
				aes.IV = new byte[16];
				byte[] plain = Encoding.UTF8.GetBytes(text);
				return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
			}
		}
	}
}
