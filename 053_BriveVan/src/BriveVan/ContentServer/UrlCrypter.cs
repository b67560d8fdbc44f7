using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace BriveVan.ContentServer
{
	/// <summary>
	/// Encrypts the query string of a viewer redirect URL with the configured urlEncryptionKey (AES, key and IV derived
	/// from the key text), so the viewer can read it back with the same key.
	/// </summary>
	public class UrlCrypter
	{
		private readonly byte[] key;
		private readonly byte[] iv;
		public const string ParameterName = "q";

		public UrlCrypter(string encryptionKey)
		{
			if (string.IsNullOrEmpty(encryptionKey))
				throw new ArgumentNullException(nameof(encryptionKey));
			using (var sha = SHA256.Create())
			{
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(encryptionKey));
				key = hash;
				iv = new byte[16];
				Array.Copy(sha.ComputeHash(hash), iv, 16);
			}
		}

		/// <summary>Replaces the query of url by q=&lt;encrypted query&gt;; urlEncode encodes the cipher text for the URL.</summary>
		public string EncryptQueryString(string url, bool urlEncode)
		{
			int q = url.IndexOf('?');
			if (q < 0) return url;
			string cipher = Convert.ToBase64String(Transform(Encoding.UTF8.GetBytes(url.Substring(q + 1)), true));
			return url.Substring(0, q + 1) + ParameterName + "=" + (urlEncode ? HttpUtility.UrlEncode(cipher) : cipher);
		}

		/// <summary>Gives back the URL with its plain query.</summary>
		public string DecryptQueryString(string url)
		{
			int q = url.IndexOf('?');
			if (q < 0) return url;
			string value = HttpUtility.ParseQueryString(url.Substring(q + 1))[ParameterName];
			if (value == null) return url;
			return url.Substring(0, q + 1) + Encoding.UTF8.GetString(Transform(Convert.FromBase64String(value), false));
		}

		private byte[] Transform(byte[] data, bool encrypt)
		{
			using (var aes = Aes.Create())
			using (var t = encrypt ? aes.CreateEncryptor(key, iv) : aes.CreateDecryptor(key, iv))
			{
				return t.TransformFinalBlock(data, 0, data.Length);
			}
		}
	}
}
