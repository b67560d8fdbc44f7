/*
 * Converts between raw byte counts and readable sizes, using steps of 1024 and units from B up to
 * YB.
 */
using System;
using System.ComponentModel.Design;
using System.Globalization;

namespace cyroRel.Common
{
	public static class FileSizeTool
	{
		private static readonly string[] units = new string[9] { "B", "kB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };

		/// <summary>
		/// Returns null, DBNull and non-numeric values unchanged; a char is treated as its numeric
		/// code.
		/// </summary>
		public static object Format(object fileSize, CultureInfo culture)
		{
			if (fileSize == null || fileSize == DBNull.Value)
			{
				return fileSize;
			}

			Type type = fileSize.GetType();
			if (type == typeof(char))
			{
				fileSize = (uint)(char)fileSize;
				type = typeof(uint);
			}

			if (type != typeof(byte) && type != typeof(sbyte) && type != typeof(short) && type != typeof(int) &&
			    type != typeof(uint) && type != typeof(long) && type != typeof(ulong) && type != typeof(decimal) &&
			    type != typeof(float) && type != typeof(double))
			{
				return fileSize;
			}

			decimal num = Convert.ToDecimal(fileSize);
			int num2 = 0;
			decimal num3 = 1m;
			if (num < 0m)
			{
				num3 = -1m;
				num = 0m - num;
			}

			// Divides by 1024 while the value, rounded to one decimal, reaches 1024. So 1536
			// becomes 1.5 kB, and 1048575 (1023.999 kB) moves on to 1 MB instead of showing 1,024
			// kB. The last unit stops the loop.
			while (Math.Round(num, 1) >= 1024m && num2 + 1 < units.Length)
			{
				num /= 1024m;
				num2++;
			}

			return string.Format(culture, "{0:#,##0.#} {1}", num3 * num, units[num2]);
		}

		public static decimal Parse(string fileSize, CultureInfo culture)
		{
			if (fileSize == null || string.IsNullOrEmpty(fileSize))
			{
				return 0m;
			}

			// Expects a number, optionally followed by one space and a case-sensitive unit, so
			// '1.5 kB' parses to 1536; extra spaces give more parts and a FormatException.
			string[] array = fileSize.Trim().Split(' ');
			if (array.Length != 1 && array.Length != 2)
			{
				throw new FormatException("The file size '" + fileSize + "' has an unknown suffix");
			}

			decimal num = decimal.Parse(array[0], culture);
			int num2 = ((array.Length == 2) ? Array.IndexOf(units, array[1]) : 0);
			if (num2 == -1)
			{
				throw new FormatException($"The file size '{fileSize}' has an unknown suffix '{array[1]}'");
			}

			while (num2-- > 0)
			{
				num *= 1024m;
			}

			return num;
		}
	}
}
