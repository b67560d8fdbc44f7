/*
 * Converts sizes between int and double, treating any size at or below zero, or NaN, as "keep the
 * current size" and returning the caller's value instead.
 */
using System;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
	public static class SizeExtensions
	{
		public static double SizeFromInt(this int size, double currentSize = double.NaN)
		{
			if (size.CurrentSize())
			{
				return currentSize;
			}
			return Convert.ToDouble(size);
		}

		/// <summary>
		/// For example, 12.5 becomes 12 and 13.5 becomes 14, because Convert.ToInt32 rounds half to
		/// even. A value beyond the range of int throws OverflowException.
		/// </summary>
		public static int SizeFromDouble(this double size, int currentSize = 0)
		{
			if (size.CurrentSize())
			{
				return currentSize;
			}
			return Convert.ToInt32(size);
		}

		public static bool CurrentSize(this int size)
		{
			return size <= 0;
		}

		/// <summary>
		/// NaN counts as "keep current", so the NaN default of SizeFromInt passes through both
		/// conversions unchanged.
		/// </summary>
		public static bool CurrentSize(this double size)
		{
			if (!double.IsNaN(size))
			{
				return size <= 0.0;
			}
			return true;
		}
	}
}
