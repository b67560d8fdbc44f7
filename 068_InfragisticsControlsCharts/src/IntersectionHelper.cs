/*
 * Cuts a line jump into a connection's path where another connection crosses it.
 * CheckForIntersection finds where two segments cross, using a parametric test, and rejects
 * crossings on segments that are too short. GetPointOutsideCaps trims segment ends that sit under
 * start or end caps. AddIntersectionToConnection then splits the polyline in StartPath at the
 * crossing. It leaves a 10-unit span centred on the crossing, which is bridged by an arc, a
 * three-line square bump or a plain line, or else left open by moving the rest into a separate
 * PathFigure. The smaller Generate helpers build the WPF path segments and figures used for this.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// Provides methods for working with intersection of <see cref="DiagramConnection"/>  objects.
    /// </summary>
    internal static class IntersectionHelper
    {
        /// <summary>
        /// Additional offset for what is considered intersection.
        /// </summary>
        private const double MINIMUM_INTERSECTION_OFFSET = 2.0;

        internal static void AddIntersectionToConnection(IntersectionData intersectionData)
        {
            // An index of -1 marks a crossing that was not located on any polyline or point, so
            // nothing is changed.
            if (intersectionData.Connection == null || intersectionData.IndexOfPolyLine == -1 || intersectionData.IndexOfPoint == -1)
                return;

            List<Point> followingPoints = new List<Point>();

            // Moves every point from IndexOfPoint to the end out of the polyline, so that polyline
            // now stops before the crossing and the removed points are drawn after the jump.
            while (intersectionData.IndexOfPoint < intersectionData.PolyLine.Points.Count)
            {
                followingPoints.Add(intersectionData.PolyLine.Points[intersectionData.IndexOfPoint]);
                intersectionData.PolyLine.Points.RemoveAt(intersectionData.IndexOfPoint);
            }

            const int MINIMUM_OFFSET = 5;

            // Ends the truncated polyline 5 units before the crossing along the line's direction.
            // With the crossing at (100,50) on a line running in +X (cos 1, sin 0), startPoint is
            // (95,50) and firstPointAfterIntersection is (105,50).
            Point startPoint = intersectionData.InterSectionPointWithinBounds;
            startPoint.Offset(-MINIMUM_OFFSET * intersectionData.AngleCos, -MINIMUM_OFFSET * intersectionData.AngleSin);
            intersectionData.PolyLine.Points.Add(startPoint);

            Point firstPointAfterIntersection = intersectionData.InterSectionPointWithinBounds;
            firstPointAfterIntersection.Offset(MINIMUM_OFFSET * intersectionData.AngleCos, MINIMUM_OFFSET * intersectionData.AngleSin);

            PathSegmentCollection startSegments = intersectionData.Connection.StartPath.Segments;
            // Recording the count lets the polyline's insert position below step past however many
            // segments the jump added, which is 1 for an arc, 3 for a square and 0 for none.
            int originalCount = startSegments.Count;

            switch (intersectionData.LineJumpType)
            { 
                case ConnectionLineJumps.Arc:
                    AddArcToConnection(intersectionData, firstPointAfterIntersection);
					break;
                case ConnectionLineJumps.Gap:
                    AddGapToConnection(intersectionData, followingPoints, firstPointAfterIntersection);
                    // A gap returns before the tail polyline is added to StartPath, because
                    // AddGapToConnection has already drawn the tail as its own figure, leaving the
                    // 10-unit span undrawn.
                    return;
                case ConnectionLineJumps.Square:
					AddSemiSquareToConnection(intersectionData, startPoint);    
					break;
                case ConnectionLineJumps.None:
                    break;
            }

            // The tail polyline starts 5 units past the crossing. For None, the line from the
            // previous segment's end at startPoint to this point closes the span with a straight
            // line.
            followingPoints.Insert(0, firstPointAfterIntersection);


            PolyLineSegment segment = GeneratePolyLine();
            segment.Points = new PointCollection(followingPoints);

            int addedPathSegments = startSegments.Count - originalCount;

            // With IndexOfPolyLine 2 and a square jump adding 3 segments at indices 3 to 5, the
            // tail polyline is inserted at index 6, right after the bump.
            startSegments.Insert(intersectionData.IndexOfPolyLine + addedPathSegments + 1, segment);
        }

        internal static bool CheckForIntersection(Point point1, Point point2, Point point3, Point point4, ref Point intersectionPoint)
        {
            // Any point that fails IsPlottable means no crossing is reported.
            if (!point1.IsPlottable() || !point2.IsPlottable() || !point3.IsPlottable() || !point4.IsPlottable())
            {
                return false;
            }
            double den, num, num2;

            double dp1p2x = point2.X - point1.X;
            double dp1p2y = point2.Y - point1.Y;
            double dp3p4x = point4.X - point3.X;
            double dp3p4y = point4.Y - point3.Y;

            // den is the 2D cross product of the two segment directions; a value that is near zero
            // means the segments are parallel or collinear, which is treated as no crossing.
            den = -dp3p4x * dp1p2y + dp1p2x * dp3p4y;

            if (Math.Abs(den) < Double.Epsilon)
                return false;

            // num is the fraction along point3 to point4 and num2 the fraction along point1 to
            // point2 where the infinite lines meet; both must lie in [0,1] for the segments
            // themselves to cross.
            num = -dp1p2y * (point1.X - point3.X) + dp1p2x * (point1.Y - point3.Y);
            num2 = dp3p4x * (point1.Y - point3.Y) - dp3p4y * (point1.X - point3.X);
            num /= den;
            num2 /= den;

            var intr0bounds = (num >= 0) && (num <= 1);
            var intr1bounds = (num2 >= 0) && (num2 <= 1);

            if (intr0bounds && intr1bounds)
            {
                // For (0,0)-(20,0) against (10,-10)-(10,10), den is 400 and num and num2 are both
                // 0.5, giving the point (10,0). That point then passes validation, since each
                // segment is 20 long and each side of the crossing is 10.
                intersectionPoint.X = point1.X + num2 * dp1p2x;
                intersectionPoint.Y = point1.Y + num2 * dp1p2y;

                return ValidateLineIntersection(point1, point2, point3, point4, intersectionPoint);
            }

            return false;
        }

     
        internal static double GetLineLength(Point firstPoint, Point secondPoint)
        {
            var legX = Math.Abs(firstPoint.X - secondPoint.X);
            var legY = Math.Abs(firstPoint.Y - secondPoint.Y);

            var hyp = Math.Sqrt(Math.Pow(legX, 2) + Math.Pow(legY, 2));

            return hyp;
        }

        internal static bool LineCanFitIntersection(Point firstPoint, Point secondPoint, Point intersectionPoint)
        {
            // Each side of the crossing needs at least 7 units (2 plus 5), so the 5-unit jump on
            // either side still fits within the segment.
            double minimumMagin = MINIMUM_INTERSECTION_OFFSET + 5;
            var lineLength1 = GetLineLength(firstPoint, intersectionPoint);
            var lineLength2 = GetLineLength(intersectionPoint, secondPoint);

            return lineLength1 >= minimumMagin && lineLength2 >= minimumMagin;
        }

        internal static PolyLineSegment GeneratePolyLine()
        {
            PolyLineSegment result = new PolyLineSegment();
            result.IsStroked = true;
            result.IsSmoothJoin = true;

            return result;
        }

        internal static ArcSegment GenerateArc(Point point)
        {
            // Start and end of the jump are 10 units apart, so a 5 by 5 radius makes this a
            // clockwise half circle whose diameter is the gap.
            ArcSegment result = new ArcSegment { SweepDirection = SweepDirection.Clockwise, Size = new Size(5, 5), Point = point };

            return result;
        }

        private static LineSegment GenerateLine(Point point)
        {
            LineSegment result = new LineSegment();
            result.IsStroked = true;
            result.IsSmoothJoin = true;
            result.Point = point;

            return result;
        }

        internal static PathFigure GeneratePath()
        {
            PathFigure result = new PathFigure();
            // Unfilled, so a figure added to the geometry is drawn as a stroke only.
            result.IsFilled = false;

            return result;
        }

        internal static void GetSineAndCosineForLine(Point firstPoint, Point secondPoint, out double sine, out double cosine)
        {
            // The ratios are taken from absolute side lengths, and the direction from the first
            // point to the second sets their signs. From (0,0) to (3,4) this gives sine 0.8 and
            // cosine 0.6, and the reverse direction gives -0.8 and -0.6. Identical points divide 0
            // by 0 and give NaN.
            double sideA = Math.Abs(firstPoint.X - secondPoint.X);
            double sideB = Math.Abs(firstPoint.Y - secondPoint.Y);

            double sideC = GetLineLength(firstPoint, secondPoint);

            var sinYInversionMultiplier = firstPoint.Y < secondPoint.Y ? 1 : -1;
            var cosYInversionMultiplier = firstPoint.X < secondPoint.X ? 1 : -1;

            sine = sinYInversionMultiplier * (sideB / sideC);
            cosine = cosYInversionMultiplier * (sideA / sideC);
        }

        internal static void GetPointOutsideCaps(DiagramConnection connection, ref Point firstPoint, ref Point secondPoint)
        {
            // Right-angle connections are returned unchanged.
            if (connection.ConnectionType == DiagramConnectionType.RightAngle)
                return;

            PointComparerWithErrorMargin comparer = new PointComparerWithErrorMargin();

            bool isStartPoint = comparer.Equals(firstPoint, connection.StartPosition);
            bool isEndPoint = comparer.Equals(secondPoint, connection.EndPosition);

            // Only an end that matches the connection's own start or end position within the
            // comparer's margin, and that has a cap, is moved inward by the cap width. The
            // crossing is then looked for outside the capped part.
            if (isStartPoint && connection.StartCapType != DiagramConnectionCapType.None)
                firstPoint = GetPointAtOffset(firstPoint, secondPoint, connection.StartCapSize.Width);

            if (isEndPoint && connection.EndCapType != DiagramConnectionCapType.None)
                secondPoint = GetPointAtOffset(secondPoint, firstPoint, connection.EndCapSize.Width);
        }

        private static Point GetPointAtOffset(Point firstPoint, Point secondPoint, double offset)
        {
            double sine = 0;
            double cosine = 0;

            GetSineAndCosineForLine(firstPoint, secondPoint, out sine, out cosine);

            // Moves the first point toward the second by offset; for (0,0), (10,0) and offset 4
            // the result is (4,0).
            firstPoint.Offset(cosine * offset, sine * offset);

            return firstPoint;
        }

        private static bool ValidateLineIntersection(Point point1, Point point2, Point point3, Point point4, Point intersectionPoint)
        {
            var lineLength1 = GetLineLength(point1, point2);
            var lineLength2 = GetLineLength(point3, point4);

            // Segments shorter than 10 on either line never report a crossing.
            if (lineLength1 < 10 ||
                lineLength2 < 10)
            {
                return false;
            }

            // The crossing is rejected only when neither segment leaves 7 units on both sides of
            // it. For (0,0)-(10,0) crossed at (5,0) by (5,-5)-(5,5), every side is 5, so it is
            // rejected.
            if (!LineCanFitIntersection(point1, point2, intersectionPoint) &&
                !LineCanFitIntersection(point3, point4, intersectionPoint))
            {
                return false;
            }

            return true;
        }

        private static void AddArcToConnection(IntersectionData intersectionData, Point arcPoint)
        {
            var arc = GenerateArc(arcPoint);

            intersectionData.Connection.StartPath.Segments.Insert(intersectionData.IndexOfPolyLine + 1, arc);
        }

        private static void AddSemiSquareToConnection(IntersectionData intersectionData, Point startPoint)
        {
            const int SQUARE_SIZE = 10;
            const int SQUARE_HALF_SIZE = SQUARE_SIZE / 2;

            // The first offset runs perpendicular to the line, the second runs 10 along it and the
            // third returns 5, so the bump ends at firstPointAfterIntersection. For a +X line
            // starting at (95,50) the corners are (95,45), (105,45) and (105,50).
            startPoint.Offset(SQUARE_HALF_SIZE * intersectionData.AngleSin, SQUARE_HALF_SIZE * -intersectionData.AngleCos);
            var firstLine = GenerateLine(startPoint);

            startPoint.Offset(SQUARE_SIZE * intersectionData.AngleCos, SQUARE_SIZE * intersectionData.AngleSin);
            var secondLine = GenerateLine(startPoint);

            startPoint.Offset(SQUARE_HALF_SIZE * -intersectionData.AngleSin, SQUARE_HALF_SIZE * intersectionData.AngleCos);
            var thirdLine = GenerateLine(startPoint);

            // The three lines go in right after the split polyline and in drawing order, which is
            // why the caller's count shows 3 added segments.
            intersectionData.Connection.StartPath.Segments.Insert(intersectionData.IndexOfPolyLine + 1, firstLine);
            intersectionData.Connection.StartPath.Segments.Insert(intersectionData.IndexOfPolyLine + 2, secondLine);
            intersectionData.Connection.StartPath.Segments.Insert(intersectionData.IndexOfPolyLine + 3, thirdLine);
        }

        private static void AddGapToConnection(IntersectionData intersectionData, List<Point> followingPoints, Point firstPointAfterIntersection)
        {
            PathFigure additionalPath = GeneratePath();

            // A new figure starting 5 units past the crossing carries the rest of the line, so
            // nothing is stroked across the 10-unit gap.
            additionalPath.StartPoint = firstPointAfterIntersection;

            PolyLineSegment segment = GeneratePolyLine();

            segment.Points = new PointCollection(followingPoints);
            segment.Points.Insert(0, firstPointAfterIntersection);
            additionalPath.Segments.Add(segment);

            intersectionData.Connection.PathGeometry.Figures.Add(additionalPath);
        }
    }
}
