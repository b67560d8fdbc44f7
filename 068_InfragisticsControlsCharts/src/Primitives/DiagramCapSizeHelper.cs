/*
 * Maps connection cap types to default cap sizes, and rescales a cap to a new height while keeping
 * its aspect ratio.
 */
using System.Windows;

namespace Infragistics.Controls.Charts.Primitives
{
	public static class DiagramCapSizeHelper
	{
		public static Size GetSizeForCapType(DiagramConnectionCapType capType)
		{
			// For example, Arrow gives false from IsSingleCapType and so 16x8, while a type
			// outside the eight listed gives 8x8.
			if (!IsSingleCapType(capType))
				return new Size(16, 8);
			else
				return new Size(8, 8);
		}

		public static bool IsSingleCapType(DiagramConnectionCapType capType)
		{
			switch (capType)
			{
				case DiagramConnectionCapType.Dot:
				case DiagramConnectionCapType.Arrow:
				case DiagramConnectionCapType.Diamond:
				case DiagramConnectionCapType.Square:
				case DiagramConnectionCapType.Rectangle:
				case DiagramConnectionCapType.Triangle:
				case DiagramConnectionCapType.OpenArrow:
				case DiagramConnectionCapType.FilledDiamond:
					return false;
				default:
					return true;
			}
		}

		internal static Size CalculateNewSize(Size oldSize, double newSize, DiagramConnectionCapType capType)
		{
			// NaN comes from 0/0 or NaN input. For example, an old size of 20x10 with newSize 6
			// gives ratio 2 and a size of 12x6, while 0x0 falls back to the default ratio for the
			// cap type.
			var ar = oldSize.Width / oldSize.Height;
			if (double.IsNaN(ar))
			{
				var defaultSize = DiagramCapSizeHelper.GetSizeForCapType(capType);
				ar = defaultSize.Width / defaultSize.Height;
			}
			return new Size(ar * newSize, newSize);
		}
	}
}
