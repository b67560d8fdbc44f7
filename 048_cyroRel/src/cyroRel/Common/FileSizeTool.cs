/*
 * Converts between byte counts and text such as "1.5 kB", stepping by 1024 through the units
 * table; Parse undoes Format for the same culture.
 */
using System;
using System.ComponentModel.Design;
using System.Globalization;

namespace cyroRel.Common
{
	public static class FileSizeTool
	{
		private static readonly string[] units = new string[9] { "B", "kB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };

		public static object Format(object fileSize, CultureInfo culture)
		{
			// Null, DBNull and any type not in the numeric list below are returned unchanged, so
			// callers get back the object they passed in.
			if (fileSize == null || fileSize == DBNull.Value)
			{
				return fileSize;
			}

			Type type = fileSize.GetType();
			if (type == typeof(char))
			{
				// A char is formatted by its numeric code.
				fileSize = (uint)(char)fileSize;
				type = typeof(uint);
			}

			if (type != typeof(byte) && type != typeof(sbyte) && type != typeof(short) && type != typeof(int) &&
			    type != typeof(uint) && type != typeof(long) && type != typeof(ulong) && type != typeof(decimal) &&
			    type != typeof(float) && type != typeof(double))
			{
				return fileSize;
			}

			decimal amount = Convert.ToDecimal(fileSize);
			int unitIndex = 0;
			decimal sign = 1m;
			if (amount < 0m)
			{
				sign = -1m;
				amount = 0m - amount;
			}

			// The rounded test moves 1023.96 up to "1 kB" rather than showing "1024 B"; 1536
			// becomes "1.5 kB". The loop stops at YB.
			while (Math.Round(amount, 1) >= 1024m && unitIndex + 1 < units.Length)
			{
				amount /= 1024m;
				unitIndex++;
			}

			return string.Format(culture, "{0:#,##0.#} {1}", sign * amount, units[unitIndex]);
		}

		public static decimal Parse(string fileSize, CultureInfo culture)
		{
			if (fileSize == null || string.IsNullOrEmpty(fileSize))
			{
				return 0m;
			}

			// The text is split on single spaces, so "1.5 MB" gives 1.5 × 1024 × 1024 = 1572864.
			// Two spaces in a row give three parts and throw.
			string[] parts = fileSize.Trim().Split(' ');
			if (parts.Length != 1 && parts.Length != 2)
			{
				throw new FormatException("The file size '" + fileSize + "' has an unknown suffix");
			}

			decimal amount = decimal.Parse(parts[0], culture);
			// The suffix must match a unit exactly, case included.
			int unitIndex = ((parts.Length == 2) ? Array.IndexOf(units, parts[1]) : 0);
			if (unitIndex == -1)
			{
				throw new FormatException($"The file size '{fileSize}' has an unknown suffix '{parts[1]}'");
			}

			while (unitIndex-- > 0)
			{
				amount *= 1024m;
			}

			return amount;
		}
	}
}
