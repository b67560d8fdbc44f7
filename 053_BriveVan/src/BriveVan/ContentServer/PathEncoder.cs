using System;
using System.IO;
using System.Text;

namespace BriveVan.ContentServer
{
	/// <summary>
	/// Names (repository, user) as parts of certificate file names "&lt;repository&gt;_&lt;user&gt;.cer": characters not
	/// allowed in file names, '%' and the separator '_' are written %XX.
	/// </summary>
	public static class PathEncoder
	{
		private static readonly char[] invalid = Path.GetInvalidFileNameChars();

		public static string Encode(string name)
		{
			if (name == null) return null;
			var sb = new StringBuilder(name.Length);
			foreach (char c in name)
			{
				if (c == '%' || c == '_' || c < 32 || Array.IndexOf(invalid, c) >= 0 || c == ':' || c == '\\' || c == '/')
					sb.AppendFormat("%{0:X2}", (int)c);
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		public static string Decode(string encoded)
		{
			return encoded == null ? null : Uri.UnescapeDataString(encoded);
		}
	}
}
