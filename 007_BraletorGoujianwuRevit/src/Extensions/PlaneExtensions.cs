/*
 * Builds planes and projects points and lines onto them, and intersects a plane with a line.
 * Orthogonal projection expresses the point in the plane's own frame, drops the normal component,
 * and maps the result back. The directional projection and the line intersection are both built on
 * that projection.
 */
using System;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Tools.Extensions;

namespace Braletor.Goujianwu.Revit.Extensions
{
    public static class PlaneExtensions
    {
        public static Plane Create(XYZ origin, XYZ normal)
        {
            // Revit's Plane constructor takes the normal first, so the arguments are swapped here.
            return new Plane(normal, origin);
        }

        public static Plane Create(XYZ point1, XYZ point2, XYZ point3)
        {
            var v1 = point2 - point1;
            var v2 = point3 - point2;
            var v3 = point1 - point3;

            // Two parallel edge vectors mean the points lie on one line or coincide, which leaves
            // no unique plane.
            if (new[] { v1, v2, v3 }.AnyPair((first, second) => first.IsParalleledWith(second)))
            {
                throw new ArgumentException("The given points are colinear which cannot define a plane");
            }

            // v1 × −v3 equals (p2−p1) × (p3−p1); for example, (0,0,0), (1,0,0) and (0,1,0) give
            // the normal (0,0,1).
            return new Plane(v1.CrossProduct(-v3), point1);
        }

        public static XYZ Intersect(this Plane plane, Line line)
        {
            // A line perpendicular to the normal runs parallel to the plane, so it has no single
            // meeting point and null is returned.
            if (line.Direction.IsPerpendicularWith(plane.Normal)) return null;
            var start = plane.Project(line.GetEndPoint(0));
            var end = plane.Project(line.GetEndPoint(1));
            // When both ends project to one point, the line runs along the normal, and that point
            // is where it meets the plane.
            if (start.IsAlmostEqualTo(end)) return start;
            // Otherwise the line and its projection lie in one common plane, and the point where
            // they meet is the intersection.
            return Line.CreateBound(start, end).GetJointWith(line, false);
        }

        public static XYZ Project(this Plane plane, XYZ point)
        {
            using (var transform = new Transform(Transform.Identity))
            {
                transform.BasisX = plane.XVec;
                transform.BasisY = plane.YVec;
                transform.BasisZ = plane.Normal;
                transform.Origin = plane.Origin;
                // The inverse gives plane-local coordinates; zeroing local Z and mapping back
                // gives the foot of the perpendicular. For example, for the plane z=5 with X and Y
                // axes, (1,2,9) becomes local (1,2,4) and then (1,2,5).
                var xyz = transform.Inverse.OfPoint(point);
                return transform.OfPoint(new XYZ(xyz.X, xyz.Y, 0));
            }
        }

        public static XYZ Project(this Plane plane, XYZ point, XYZ direction)
        {
            var projected = plane.Project(point);
            var desired = projected - point;
            var dnorm = direction.Normalize();
            // Steps along the direction by the perpendicular distance divided by the cosine
            // between the perpendicular offset and the direction; for example, a distance of 3 at
            // 60° gives a step of 6.
            return point + desired.GetLength() / desired.Normalize().DotProduct(dnorm) * dnorm;
        }

        public static Line Project(this Plane plane, Line line)
        {
            // Returns null for null input, and also when creating the projected line throws, for
            // example when the line projects to a single point.
            if (plane == null || line == null) return null;
            try
            {
                return Line.CreateBound(plane.Project(line.GetEndPoint(0)), plane.Project(line.GetEndPoint(1)));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
