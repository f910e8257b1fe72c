using System;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Entities;
using Braletor.Goujianwu.Revit.Enums;

namespace Braletor.Goujianwu.Revit.Extensions
{
    public static class LineExtensions
    {
        /// <summary>
        /// True when the point lies on the bound line; its end points count only when asked for.
        /// </summary>
        public static bool ContainsPoint(this Line line, XYZ point, bool includeStartPoint, bool includeEndPoint)
        {
            if (point.IsAlmostEqualTo(line.GetEndPoint(0), Constants.Tolerance))
            {
                return includeStartPoint;
            }
            if (point.IsAlmostEqualTo(line.GetEndPoint(1), Constants.Tolerance))
            {
                return includeEndPoint;
            }
            var parameter = (point - line.GetEndPoint(0)).DotProduct(line.Direction);
            return parameter > 0 && parameter < line.Length && line.Project(point, false).IsAlmostEqualTo(point, Constants.Tolerance);
        }

        /// <summary>
        /// Moves the chosen ends outward along the line by the length; a negative length
        /// shortens it.
        /// </summary>
        public static Line Extend(this Line line, LineExtendPosition position, double length)
        {
            var start = line.GetEndPoint(0);
            var end = line.GetEndPoint(1);
            if (position != LineExtendPosition.End)
            {
                start -= line.Direction * length;
            }
            if (position != LineExtendPosition.Start)
            {
                end += line.Direction * length;
            }
            return Line.CreateBound(start, end);
        }

        public static XYZ GetEndPointNearestToPoint(this Line line, XYZ point)
        {
            return point.Nearest(line.GetEndPoint(0), line.GetEndPoint(1));
        }

        /// <summary>
        /// The point where the two lines meet, or null when they are parallel or skew; bounded
        /// asks the point to lie on both lines as drawn, ends included.
        /// </summary>
        public static XYZ GetJointWith(this Line line, Line another, bool bounded)
        {
            var points = line.GetNearestPoints(another);
            if (points == null || !points.Item1.IsAlmostEqualTo(points.Item2, Constants.Tolerance))
            {
                return null;
            }
            if (bounded && !(line.ContainsPoint(points.Item1, true, true) && another.ContainsPoint(points.Item1, true, true)))
            {
                return null;
            }
            return points.Item1;
        }

        /// <summary>
        /// Parallel and passing through the same points, as unbound lines.
        /// </summary>
        public static bool IsColinearWith(this Line line, Line another)
        {
            var point = another.Origin;
            return line.Direction.IsParalleledWith(another.Direction) && line.Project(point, false).IsAlmostEqualTo(point, Constants.Tolerance);
        }

        /// <summary>
        /// The foot of the perpendicular from the point; bounded keeps it within the line as
        /// drawn.
        /// </summary>
        public static XYZ Project(this Line line, XYZ point, bool bounded)
        {
            if (bounded)
            {
                return line.Project(point).XYZPoint;
            }
            return line.Origin + line.Direction * (point - line.Origin).DotProduct(line.Direction);
        }

        /// <summary>
        /// The two closest points of the unbound lines, the first on this line; null for
        /// parallel lines, which have no single pair.
        /// </summary>
        internal static Tuple<XYZ, XYZ> GetNearestPoints(this Line line, Line another)
        {
            var d1 = line.Direction;
            var d2 = another.Direction;
            var r = line.Origin - another.Origin;
            var b = d1.DotProduct(d2);
            var denominator = 1 - b * b;
            if (Math.Abs(denominator) < Constants.Tolerance)
            {
                return null;
            }
            var d = d1.DotProduct(r);
            var e = d2.DotProduct(r);
            var s = (b * e - d) / denominator;
            var t = (e - b * d) / denominator;
            return Tuple.Create(line.Origin + d1 * s, another.Origin + d2 * t);
        }
    }
}
