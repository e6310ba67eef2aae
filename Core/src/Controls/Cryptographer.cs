/*
 * Encrypts and decrypts strings, byte arrays and streams with Rijndael in CBC mode. The 128-bit
 * key is derived from a pass phrase by PasswordDeriveBytes (SHA1, 3 iterations), and the IV and
 * salt are the ASCII bytes of fixed strings. Every Encrypt overload uses the first IV and salt.
 * The two-argument Decrypt overloads try that pair and, if it throws, retry with a second pair
 * through the four-argument overloads. The string methods exchange Base64 text, and the others
 * exchange raw bytes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Core.Controls
{
	public static class Cryptographer
	{
		public static string Encrypt(string plainText, string secretKey)
		{
			// The IV must be 16 bytes to match RijndaelManaged's default 128-bit block, or
			// CreateEncryptor throws; decryption must use the same string.
			byte[] ivBytes = Encoding.ASCII.GetBytes("IV_PLACEHOLDER_1");
			byte[] saltBytes = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER_1");
			byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
			// The same pass phrase, salt, hash and iteration count always yield the same key,
			// which is how Decrypt rebuilds it.
			PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(secretKey, saltBytes, "SHA1", 3);
			byte[] keyBytes = passwordDeriveBytes.GetBytes(16);
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.Mode = CipherMode.CBC;
			ICryptoTransform transform = rijndaelManaged.CreateEncryptor(keyBytes, ivBytes);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
			cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
			// Writes the final padded block; without it the last block would be missing from the
			// array that ToArray returns.
			cryptoStream.FlushFinalBlock();
			byte[] cipherBytes = memoryStream.ToArray();
			memoryStream.Close();
			cryptoStream.Close();
			return Convert.ToBase64String(cipherBytes);
		}

		public static string Decrypt(string cipherText, string passPhrase)
		{
			string result;
			// Any exception from the first pair, such as bad padding from a wrong key, triggers
			// the retry; an exception from the retry reaches the caller.
			try
			{
				result = Decrypt("IV_PLACEHOLDER_1", "SALT_PLACEHOLDER_1", cipherText, passPhrase);
			}
			catch (Exception)
			{
				result = Decrypt("IV_PLACEHOLDER_2", "SALT_PLACEHOLDER_2", cipherText, passPhrase);
			}
			return result;
		}

		public static string Decrypt(string vector, string salt, string cipherText, string passPhrase)
		{
			byte[] ivBytes = Encoding.ASCII.GetBytes(vector);
			byte[] saltBytes = Encoding.ASCII.GetBytes(salt);
			byte[] cipherBytes = Convert.FromBase64String(cipherText);
			PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(passPhrase, saltBytes, "SHA1", 3);
			byte[] keyBytes = passwordDeriveBytes.GetBytes(16);
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.Mode = CipherMode.CBC;
			ICryptoTransform transform = rijndaelManaged.CreateDecryptor(keyBytes, ivBytes);
			MemoryStream memoryStream = new MemoryStream(cipherBytes);
			CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Read);
			// Padded ciphertext is never shorter than its plaintext, so this buffer is large
			// enough; only the count that Read reports is decoded.
			byte[] plainTextBytes = new byte[cipherBytes.Length];
			int count = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
			memoryStream.Close();
			cryptoStream.Close();
			return Encoding.UTF8.GetString(plainTextBytes, 0, count);
		}

		public static byte[] Encrypt(byte[] plainTextBytes, string secretKey)
		{
			byte[] ivBytes = Encoding.ASCII.GetBytes("IV_PLACEHOLDER_1");
			byte[] saltBytes = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER_1");
			PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(secretKey, saltBytes, "SHA1", 3);
			byte[] keyBytes = passwordDeriveBytes.GetBytes(16);
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.Mode = CipherMode.CBC;
			ICryptoTransform transform = rijndaelManaged.CreateEncryptor(keyBytes, ivBytes);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
			cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
			cryptoStream.FlushFinalBlock();
			byte[] result = memoryStream.ToArray();
			memoryStream.Close();
			cryptoStream.Close();
			return result;
		}

		/// <summary>
		/// Encrypts only the first length bytes of the array; length must not exceed the array's
		/// size.
		/// </summary>
		public static byte[] Encrypt(byte[] plainTextBytes, int length, string secretKey)
		{
			byte[] ivBytes = Encoding.ASCII.GetBytes("IV_PLACEHOLDER_1");
			byte[] saltBytes = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER_1");
			PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(secretKey, saltBytes, "SHA1", 3);
			byte[] keyBytes = passwordDeriveBytes.GetBytes(16);
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.Mode = CipherMode.CBC;
			ICryptoTransform transform = rijndaelManaged.CreateEncryptor(keyBytes, ivBytes);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
			cryptoStream.Write(plainTextBytes, 0, length);
			cryptoStream.FlushFinalBlock();
			byte[] result = memoryStream.ToArray();
			memoryStream.Close();
			cryptoStream.Close();
			return result;
		}


		public static byte[] Decrypt(Stream stream, string passPhrase)
		{
			byte[] result;
			// The inner overload rewinds to position 0, so the retry rereads the same ciphertext;
			// the stream must be seekable.
			try
			{
				result = Decrypt("IV_PLACEHOLDER_1", "SALT_PLACEHOLDER_1", stream, passPhrase);
			}
			catch (Exception)
			{
				result = Decrypt("IV_PLACEHOLDER_2", "SALT_PLACEHOLDER_2", stream, passPhrase);
			}
			return result;
		}

		public static byte[] Decrypt(string vector, string salt, Stream stream, string passPhrase)
		{
			stream.Position = 0L;
			byte[] ivBytes = Encoding.ASCII.GetBytes(vector);
			byte[] saltBytes = Encoding.ASCII.GetBytes(salt);
			PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(passPhrase, saltBytes, "SHA1", 3);
			byte[] keyBytes = passwordDeriveBytes.GetBytes(16);
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.Mode = CipherMode.CBC;
			ICryptoTransform transform = rijndaelManaged.CreateDecryptor(keyBytes, ivBytes);
			byte[] result;
			MemoryStream source = new MemoryStream();
			stream.CopyTo(source);
			source.Position = 0L;
			using (CryptoStream cryptoStream = new CryptoStream(source, transform, CryptoStreamMode.Read))
			{
				// stream.Length bounds the plaintext size; the loop reads until Read returns 0 and
				// Array.Resize then trims the buffer, e.g. 32 ciphertext bytes holding 20
				// plaintext bytes end as a 20-byte array.
				result = new byte[stream.Length];
				int total = 0;
				int read;
				while ((read = cryptoStream.Read(result, total, result.Length - total)) > 0)
				{
					total += read;
				}
				Array.Resize(ref result, total);
			}

			return result;
		}

		/// <summary>
		/// Returns stream.Length bytes from the current position, read in one call, with no key
		/// derivation or decryption.
		/// </summary>
		public static byte[] Decrypt(FileStream stream, string s, bool b)
		{
			byte[] array = new byte[stream.Length];
			stream.Read(array, 0, array.Length);
			return array;
		}
	}
}
