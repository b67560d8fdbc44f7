using System.Text;

namespace BriveVan.ContentServer
{
	/// <summary>URL encoding after RFC 1738: all but letters, digits and $-_.+!*'(), are written %XX (UTF-8).</summary>
	public static class UrlEncode1738
	{
		public static string Encode(string value)
		{
			if (value == null) return null;
			var sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(value))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "$-_.+!*'(),".IndexOf(c) >= 0)
					sb.Append(c);
				else
					sb.AppendFormat("%{0:X2}", b);
			}
			return sb.ToString();
		}
	}
}
