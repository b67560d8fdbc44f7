using System;
using System.Collections.Generic;
using System.Windows;

namespace Infragistics.Controls.Charts
{
    internal class PointComparerWithErrorMargin : IEqualityComparer<Point>
    {
        const double ERROR_MARGIN = .0001;

        public bool Equals(Point x, Point y)
        {
            // Two non-plottable points count as equal, so NaN or infinite coordinates still match
            // each other.
            if (!x.IsPlottable() && !y.IsPlottable())
                return true;
            return Math.Abs(x.X - y.X) < ERROR_MARGIN && Math.Abs(x.Y - y.Y) < ERROR_MARGIN;
        }

        public int GetHashCode(Point obj)
        {
            // Equality uses a tolerance, so all points share one hash code to stay consistent with Equals.
            return 0;
        }
    }
}
