/*
 * Point and vector helpers: nearest or farthest point, parallel and perpendicular tests,
 * flattening to Z 0, and slope between points.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;

namespace Braletor.Goujianwu.Revit.Extensions
{
    public static class XYZExtensions
    {
        public static XYZ Farthest(this XYZ point, params XYZ[] points)
        {
            // An empty array makes Aggregate throw InvalidOperationException. When distances tie,
            // the later point wins here, while in Nearest the earlier point is kept.
            return points.ToDictionary(p => p, point.DistanceTo)
                .Aggregate((result, p) => result.Value > p.Value ? result : p)
                .Key;
        }

        public static bool IsParalleledWith(this XYZ xyz, XYZ another)
        {
            // A zero cross product means the vectors are parallel or opposite; it also holds when
            // either vector is zero.
            return xyz.CrossProduct(another).IsAlmostEqualTo(XYZ.Zero);
        }

        public static bool IsPerpendicularWith(this XYZ xyz, XYZ another, double tolerance = 0.000001)
        {
            // This uses the raw dot product, so the tolerance scales with the vectors' lengths
            // unless both are unit vectors.
            return Math.Abs(xyz.DotProduct(another)) < tolerance;
        }

        public static XYZ JustToZ0(this XYZ point)
        {
            return point == null ? null : new XYZ(point.X, point.Y, 0);
        }

        public static XYZ Nearest(this XYZ point, params XYZ[] points)
        {
            return points.ToDictionary(p => p, point.DistanceTo)
                .Aggregate((result, p) => result.Value > p.Value ? p : result)
                .Key;
        }

        public static double SlopeTo(this XYZ point, XYZ another)
        {
            var deltaZ = another.Z - point.Z;
            var sqrt = Math.Sqrt(Math.Pow(another.X - point.X, 2) + Math.Pow(another.Y - point.Y, 2));
            // Rise over horizontal run; for example, (0,0,0) to (3,4,1) gives 1/5 = 0.2. Points
            // sharing X and Y divide by zero, which gives infinity or NaN.
            return deltaZ / sqrt;
        }
    }
}
