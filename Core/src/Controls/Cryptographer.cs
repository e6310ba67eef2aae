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
			byte[] bytes = Encoding.ASCII.GetBytes("IV_PLACEHOLDER_1");
			byte[] bytes2 = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER_1");
			byte[] bytes3 = Encoding.UTF8.GetBytes(plainText);
			PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(secretKey, bytes2, "SHA1", 3);
			byte[] bytes4 = passwordDeriveBytes.GetBytes(16);
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.Mode = CipherMode.CBC;
			ICryptoTransform transform = rijndaelManaged.CreateEncryptor(bytes4, bytes);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
			cryptoStream.Write(bytes3, 0, bytes3.Length);
			cryptoStream.FlushFinalBlock();
			byte[] array = memoryStream.ToArray();
			memoryStream.Close();
			cryptoStream.Close();
			string result = Convert.ToBase64String(array);
			return result;
		}

		public static string Decrypt(string cipherText, string passPhrase)
		{
			string result;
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
			byte[] bytes = Encoding.ASCII.GetBytes(vector);
			byte[] bytes2 = Encoding.ASCII.GetBytes(salt);
			byte[] array = Convert.FromBase64String(cipherText);
			PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(passPhrase, bytes2, "SHA1", 3);
			byte[] bytes3 = passwordDeriveBytes.GetBytes(16);
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.Mode = CipherMode.CBC;
			ICryptoTransform transform = rijndaelManaged.CreateDecryptor(bytes3, bytes);
			MemoryStream memoryStream = new MemoryStream(array);
			CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Read);
			byte[] array2 = new byte[array.Length];
			int count = cryptoStream.Read(array2, 0, array2.Length);
			memoryStream.Close();
			cryptoStream.Close();
			string @string = Encoding.UTF8.GetString(array2, 0, count);
			return @string;
		}

		public static byte[] Encrypt(byte[] plainTextBytes, string secretKey)
		{
			byte[] bytes = Encoding.ASCII.GetBytes("IV_PLACEHOLDER_1");
			byte[] bytes2 = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER_1");
			PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(secretKey, bytes2, "SHA1", 3);
			byte[] bytes3 = passwordDeriveBytes.GetBytes(16);
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.Mode = CipherMode.CBC;
			ICryptoTransform transform = rijndaelManaged.CreateEncryptor(bytes3, bytes);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
			cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
			cryptoStream.FlushFinalBlock();
			byte[] result = memoryStream.ToArray();
			memoryStream.Close();
			cryptoStream.Close();
			return result;
		}

		public static byte[] Encrypt(byte[] plainTextBytes, int length, string secretKey)
		{
			byte[] bytes = Encoding.ASCII.GetBytes("IV_PLACEHOLDER_1");
			byte[] bytes2 = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER_1");
			PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(secretKey, bytes2, "SHA1", 3);
			byte[] bytes3 = passwordDeriveBytes.GetBytes(16);
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.Mode = CipherMode.CBC;
			ICryptoTransform transform = rijndaelManaged.CreateEncryptor(bytes3, bytes);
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
			byte[] bytes = Encoding.ASCII.GetBytes(vector);
			byte[] bytes2 = Encoding.ASCII.GetBytes(salt);
			PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(passPhrase, bytes2, "SHA1", 3);
			byte[] bytes3 = passwordDeriveBytes.GetBytes(16);
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.Mode = CipherMode.CBC;
			ICryptoTransform transform = rijndaelManaged.CreateDecryptor(bytes3, bytes);
			byte[] result;
			MemoryStream source = new MemoryStream();
			stream.CopyTo(source);
			source.Position = 0L;
			using (CryptoStream cryptoStream = new CryptoStream(source, transform, CryptoStreamMode.Read))
			{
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

		public static byte[] Decrypt(FileStream stream, string s, bool b)
		{
			byte[] array = new byte[stream.Length];
			stream.Read(array, 0, array.Length);
			return array;
		}
	}
}
