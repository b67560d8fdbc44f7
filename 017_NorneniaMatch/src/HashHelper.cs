/*
 * MD5 and hex helpers shared by the hashers: strings are fed incrementally as UTF-8 and the result
 * is finalised into uppercase hex.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Nornenia.Match;

/// <summary>
///   Class with extension methods used for calculation
/// </summary>
public static class HashHelper
{
	public static void TransformString(this MD5 md5, string text)
	{
		// Null and empty strings add no bytes, so both hash the same as an absent value.
		if (!string.IsNullOrEmpty(text))
		{
			var data = Encoding.UTF8.GetBytes(text);
			md5.TransformBlock(data, 0, data.Length, data, 0);
		}
	}

	public static string CreateHashFromString(string text)
	{
		var md5 = MD5.Create();
		md5.TransformString(text);
		return md5.TransformFinalToHexString();
	}

	public static string TransformFinalToHexString(this MD5 md5)
	{
		var t = new byte[0];
		md5.TransformFinalBlock(t, 0, 0);
		return ConvertToHexString(md5.Hash);
	}

	public static string ConvertToHexString(byte[] data)
	{
		if (data == null)
		{
			return string.Empty;
		}

		var hex = new StringBuilder(data.Length * 2);
		foreach (var b in data)
		{
			// Two uppercase digits per byte, e.g. 0x0A gives "0A".
			hex.Append(b.ToString("X2"));
		}

		return hex.ToString();
	}

	public static MemoryStream DownloadStream(Stream stream)
	{
		// An existing MemoryStream is reused, not copied, while other streams are copied from
		// their current position; the result always starts at position 0.
		var s = stream as MemoryStream;
		if (s == null)
		{
			s = new MemoryStream();
			stream.CopyTo(s);
		}

		s.Position = 0;
		return s;
	}
}
