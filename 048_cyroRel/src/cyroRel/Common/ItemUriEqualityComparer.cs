/*
 * Two equality comparers: one treats strings as equal regardless of case, the other compares byte
 * arrays by content and counts null and empty as equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Common
{
	public class ItemUriEqualityComparer : IEqualityComparer<string>
	{
		public bool Equals(string x, string y)
		{
			return string.Equals(x, y, StringComparison.OrdinalIgnoreCase);
		}

		public int GetHashCode(string obj)
		{
			return obj?.ToLowerInvariant().GetHashCode() ?? 0;
		}
	}

	public class ByteArrayEqualityComparer : IEqualityComparer<byte[]>
	{
		public bool Equals(byte[] x, byte[] y)
		{
			if (x == y)
			{
				return true;
			}

			// Null and empty count as equal, which is why GetHashCode returns 0 for both.
			if ((x == null || x.Length == 0) && (y == null || y.Length == 0))
			{
				return true;
			}

			if (x == null || x.Length == 0 || y == null || y.Length == 0)
			{
				return false;
			}

			return x.SequenceEqual(y);
		}

		public int GetHashCode(byte[] obj)
		{
			if (obj == null || obj.Length == 0)
			{
				return 0;
			}

			int hash = 17;
			foreach (byte b in obj)
			{
				// For {1, 2}: 17*31+1 = 528, then 528*31+2 = 16370; long arrays wrap around in the
				// default unchecked context.
				hash = hash * 31 + b;
			}

			return hash;
		}
	}
}
