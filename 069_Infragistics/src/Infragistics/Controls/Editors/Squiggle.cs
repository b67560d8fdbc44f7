/*
 * A Grid holding one Polyline drawn as a zigzag of a given length, used as a wavy underline.
 * UpdateSquiggle rebuilds the points of the existing polyline so a pooled instance can be reused
 * at a new length and color.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;










using System.Windows.Media.Animation;
using System.Windows.Media.Effects;






namespace Infragistics.Controls.Editors
{
    internal class Squiggle : Grid
    {
        /// <summary>
        /// The Grid is given the requested height and a transparent background, and the polyline is
        /// added as its first child.
        /// </summary>
        internal Squiggle(double length, double height = 5, double size = 2, System.Windows.Media.Brush brush = null)
        {
            Polyline polyLine = new Polyline();
            this.UpdatePolyline(polyLine, length, height, size, brush);
            this.Children.Add(polyLine);
            this.Height = height;
            this.Background = Brushes.Transparent;
        }

        /// <summary>
        /// Relies on the constructor having made the polyline Children[0]; the Grid's Height is not
        /// changed here.
        /// </summary>
        internal void UpdateSquiggle(double length, double height = 5, double size = 2, System.Windows.Media.Brush brush = null)
        {
            this.UpdatePolyline(this.Children[0] as Polyline, length, height, size, brush);
        }

        /// <summary>
        /// Worked example with length 7 and size 2: points are (0,0), (1,-1), (3,1), (5,-1), so the
        /// wave alternates between -size/2 and +size/2 around y = 0.
        /// </summary>
        private void UpdatePolyline(Polyline polyLine, double length, double height = 5, double size = 2, System.Windows.Media.Brush brush = null)
        {
            polyLine.StrokeThickness = 0.8;
            polyLine.StrokeEndLineCap = PenLineCap.Square;
            polyLine.StrokeStartLineCap = PenLineCap.Square;
            polyLine.StrokeLineJoin = PenLineJoin.Round;
            polyLine.StrokeMiterLimit = 10;
            // A null brush draws the squiggle in red.
            polyLine.Stroke = brush == null ? Brushes.Red : brush;
            PointCollection points = new PointCollection();
            points.Add(new Point(0, 0));
            bool isTop = true;
            // The first peak is half a step in from the start, and that half step is subtracted
            // from the remaining length.
            double total = size * 0.5;
            length -= total;
            while (length > 0)
            {
                double x = size;
                // The last step is shortened to whatever length remains, so the points never go
                // past the requested length.
                if (length < size)
                {
                    x = length;
                }

                if (isTop)
                {
                    points.Add(new Point(total, -(size * 0.5)));
                }
                else
                {
                    points.Add(new Point(total, size * 0.5));
                }

                // Each step flips between a peak above y = 0 and one below it.
                isTop = !isTop;
                length = length - x;
                total += x;
            }
            polyLine.Points = points;
            polyLine.HorizontalAlignment = HorizontalAlignment.Left;
            polyLine.VerticalAlignment = VerticalAlignment.Top;
        }
    }
}
