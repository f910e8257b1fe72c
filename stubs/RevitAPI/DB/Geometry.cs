// Stand-in for the Revit API: points, vectors, lines, planes, transforms and boxes (plain vector math, no geometry kernel).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        private const double Tolerance = 1e-9;

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public XYZ Add(XYZ o) => new XYZ(X + o.X, Y + o.Y, Z + o.Z);
        public XYZ Subtract(XYZ o) => new XYZ(X - o.X, Y - o.Y, Z - o.Z);
        public XYZ Multiply(double f) => new XYZ(X * f, Y * f, Z * f);
        public XYZ Negate() => new XYZ(-X, -Y, -Z);
        public double DotProduct(XYZ o) => X * o.X + Y * o.Y + Z * o.Z;
        public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);
        public double GetLength() => Math.Sqrt(DotProduct(this));
        public XYZ Normalize() => IsZeroLength() ? Zero : Multiply(1 / GetLength());
        public double DistanceTo(XYZ o) => Subtract(o).GetLength();
        public bool IsZeroLength() => GetLength() < Tolerance;
        public bool IsAlmostEqualTo(XYZ o) => IsAlmostEqualTo(o, Tolerance);
        public bool IsAlmostEqualTo(XYZ o, double tolerance) =>
            Math.Abs(X - o.X) <= tolerance && Math.Abs(Y - o.Y) <= tolerance && Math.Abs(Z - o.Z) <= tolerance;
        public double AngleTo(XYZ o) => Math.Acos(Math.Max(-1, Math.Min(1, Normalize().DotProduct(o.Normalize()))));

        public static XYZ operator +(XYZ a, XYZ b) => a.Add(b);
        public static XYZ operator -(XYZ a, XYZ b) => a.Subtract(b);
        public static XYZ operator -(XYZ a) => a.Negate();
        public static XYZ operator *(XYZ a, double f) => a.Multiply(f);
        public static XYZ operator *(double f, XYZ a) => a.Multiply(f);
        public static XYZ operator /(XYZ a, double d) => a.Multiply(1 / d);

        public override string ToString() => $"({X}, {Y}, {Z})";
    }

    public class UV
    {
        public UV(double u, double v)
        {
            U = u;
            V = v;
        }

        public double U { get; }
        public double V { get; }

        public static UV operator +(UV a, UV b) => new UV(a.U + b.U, a.V + b.V);
        public static UV operator /(UV a, double d) => new UV(a.U / d, a.V / d);
    }

    public abstract class GeometryObject
    {
    }

    public abstract class Curve : GeometryObject
    {
        public abstract double Length { get; }
        public abstract XYZ GetEndPoint(int index);
    }

    /// <summary>A bound line keeps its two end points; an unbound one its origin and direction.</summary>
    public class Line : Curve
    {
        private readonly XYZ end;

        private Line(XYZ origin, XYZ end, XYZ direction)
        {
            Origin = origin;
            this.end = end;
            Direction = direction.Normalize();
        }

        public XYZ Origin { get; }
        public XYZ Direction { get; }
        public bool IsBound => end != null;
        public override double Length => IsBound ? Origin.DistanceTo(end) : double.PositiveInfinity;

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            // Any two points more than 1e-9 apart give a line here, while Revit throws as soon as
            // the length is below Application.ShortCurveTolerance, which is far larger, so lines
            // that are very short but longer than 1e-9 pass here and fail in Revit.
            if (endpoint1.DistanceTo(endpoint2) < 1e-9)
            {
                throw new Exceptions.ArgumentsInconsistentException(
                    "Curve length is too small for Revit's tolerance (as identified by Application.ShortCurveTolerance).\r\nParameter name: endpoints");
            }
            return new Line(endpoint1, endpoint2, endpoint2 - endpoint1);
        }

        public static Line CreateUnbound(XYZ origin, XYZ direction) => new Line(origin, null, direction);

        /// <summary>
        /// Any index other than 0 returns the second end point here, while Revit throws when the
        /// index is neither 0 nor 1.
        /// </summary>
        public override XYZ GetEndPoint(int index)
        {
            if (!IsBound) throw new Exceptions.InvalidOperationException("The curve is unbound.");
            return index == 0 ? Origin : end;
        }

        /// <summary>The nearest point of the line (of the segment when bound) to the given point.</summary>
        public IntersectionResult Project(XYZ point)
        {
            var t = (point - Origin).DotProduct(Direction);
            if (IsBound) t = Math.Max(0, Math.Min(Length, t));
            var projected = Origin + Direction * t;
            return new IntersectionResult(projected, t, projected.DistanceTo(point));
        }
    }

    public class IntersectionResult
    {
        internal IntersectionResult(XYZ point, double parameter, double distance)
        {
            XYZPoint = point;
            Parameter = parameter;
            Distance = distance;
        }

        public XYZ XYZPoint { get; }
        public double Parameter { get; }
        public double Distance { get; }
    }

    public class Plane
    {
        public Plane(XYZ normal, XYZ origin)
        {
            Normal = normal.Normalize();
            Origin = origin;
            XVec = (Normal.CrossProduct(XYZ.BasisZ).IsZeroLength() ? XYZ.BasisX : XYZ.BasisZ.CrossProduct(Normal)).Normalize();
            YVec = Normal.CrossProduct(XVec);
        }

        public XYZ Normal { get; }
        public XYZ Origin { get; }
        public XYZ XVec { get; }
        public XYZ YVec { get; }
    }

    /// <summary>An affine transform: three basis vectors and an origin.</summary>
    public class Transform : IDisposable
    {
        private Transform()
        {
        }

        public Transform(Transform source)
        {
            BasisX = source.BasisX;
            BasisY = source.BasisY;
            BasisZ = source.BasisZ;
            Origin = source.Origin;
        }

        public static Transform Identity => new Transform { BasisX = XYZ.BasisX, BasisY = XYZ.BasisY, BasisZ = XYZ.BasisZ, Origin = XYZ.Zero };

        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }
        public XYZ Origin { get; set; }

        public Transform Inverse
        {
            get
            {
                var det = BasisX.DotProduct(BasisY.CrossProduct(BasisZ));
                var r0 = BasisY.CrossProduct(BasisZ) / det;
                var r1 = BasisZ.CrossProduct(BasisX) / det;
                var r2 = BasisX.CrossProduct(BasisY) / det;
                return new Transform
                {
                    BasisX = new XYZ(r0.X, r1.X, r2.X),
                    BasisY = new XYZ(r0.Y, r1.Y, r2.Y),
                    BasisZ = new XYZ(r0.Z, r1.Z, r2.Z),
                    Origin = new XYZ(-r0.DotProduct(Origin), -r1.DotProduct(Origin), -r2.DotProduct(Origin)),
                };
            }
        }

        public XYZ OfPoint(XYZ point) => Origin + BasisX * point.X + BasisY * point.Y + BasisZ * point.Z;

        /// <summary>
        /// Disposing frees nothing here, while Revit's transform wraps a native object that Dispose
        /// releases.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class Outline
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint)
        {
            MinimumPoint = minimumPoint;
            MaximumPoint = maximumPoint;
        }

        public XYZ MinimumPoint { get; }
        public XYZ MaximumPoint { get; }
        public bool IsEmpty => MaximumPoint.X < MinimumPoint.X || MaximumPoint.Y < MinimumPoint.Y || MaximumPoint.Z < MinimumPoint.Z;
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
    }

    public class BoundingBoxUV
    {
        internal BoundingBoxUV(UV min, UV max)
        {
            Min = min;
            Max = max;
        }

        public UV Min { get; }
        public UV Max { get; }
    }

    /// <summary>The stand-in computes no element geometry, so a geometry element is always empty.</summary>
    public class GeometryElement : IEnumerable<GeometryObject>
    {
        internal GeometryElement()
        {
        }

        public IEnumerator<GeometryObject> GetEnumerator() => ((IEnumerable<GeometryObject>)new GeometryObject[0]).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class Face : GeometryObject
    {
        /// <summary>
        /// Every face returns the fixed box (0, 0) to (0, 0) here, while Revit returns the range of
        /// the face's own UV parameters.
        /// </summary>
        public BoundingBoxUV GetBoundingBox() => new BoundingBoxUV(new UV(0, 0), new UV(0, 0));
        public abstract XYZ ComputeNormal(UV point);
    }

    public class PlanarFace : Face
    {
        internal PlanarFace(XYZ normal)
        {
            Normal = normal;
        }

        public XYZ Normal { get; }
        public override XYZ ComputeNormal(UV point) => Normal;
    }

    public class Solid : GeometryObject
    {
        internal Solid()
        {
        }
    }

    /// <summary>
    /// Revit's ViewDetailLevel also has Undefined, Coarse and Medium, but only Fine exists here.
    /// </summary>
    public enum ViewDetailLevel
    {
        Fine,
    }

    public class Options
    {
        public bool ComputeReferences { get; set; }
        public ViewDetailLevel DetailLevel { get; set; }
        public View View { get; set; }
    }

    public class Rectangle
    {
        public Rectangle(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }

    public class Color
    {
        public Color(byte red, byte green, byte blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
    }

    /// <summary>Moves and rotates an element's location (its point or its line), nothing else of the element; copies MEP curves.</summary>
    public static class ElementTransformUtils
    {
        public static void MoveElement(Document document, ElementId elementId, XYZ translation) =>
            Relocate(document, elementId, p => p + translation);

        /// <summary>Copies an MEP curve (the only element the stand-in copies) and moves the copy by the translation.</summary>
        public static ICollection<ElementId> CopyElement(Document document, ElementId elementId, XYZ translation)
        {
            var curve = document.GetElement(elementId) as MEPCurve ?? throw new ArgumentException("The stand-in copies MEP curves only.", nameof(elementId));
            using (document.Edit("Copy"))
            {
                var copy = curve.Copy();
                MoveElement(document, copy.Id, translation);
                return new List<ElementId> { copy.Id };
            }
        }

        public static void RotateElement(Document document, ElementId elementId, Line axis, double angle)
        {
            var k = axis.Direction;
            Relocate(document, elementId, p =>
            {
                var v = p - axis.Origin;
                var rotated = v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
                return axis.Origin + rotated;
            });
        }

        private static void Relocate(Document document, ElementId elementId, Func<XYZ, XYZ> map)
        {
            var element = document.GetElement(elementId);
            switch (element?.Location)
            {
                case LocationPoint point:
                    point.Point = map(point.Point);
                    break;
                case LocationCurve curve when curve.Curve is Line line && line.IsBound:
                    curve.Curve = Line.CreateBound(map(line.GetEndPoint(0)), map(line.GetEndPoint(1)));
                    break;
                // An element whose location is neither a point nor a bound line is left where it
                // is, and nothing is thrown, while Revit moves or rotates the element whatever
                // kind of location it has.
                default:
                    return;
            }
            document.Modified(elementId);
        }
    }

    /// <summary>Keeps the joins the code makes as (cutting, cut) pairs in the document; no geometry is cut.</summary>
    public static class JoinGeometryUtils
    {
        public static void JoinGeometry(Document document, Element first, Element second)
        {
            if (!AreElementsJoined(document, first, second)) document.Joins.Add(Tuple.Create(first.Id, second.Id));
        }

        public static void UnjoinGeometry(Document document, Element first, Element second) =>
            document.Joins.RemoveAll(j => IsPair(j, first.Id, second.Id) || IsPair(j, second.Id, first.Id));

        public static bool AreElementsJoined(Document document, Element first, Element second) =>
            document.Joins.Exists(j => IsPair(j, first.Id, second.Id) || IsPair(j, second.Id, first.Id));

        public static bool IsCuttingElementInJoin(Document document, Element first, Element second) =>
            document.Joins.Exists(j => IsPair(j, first.Id, second.Id));

        public static void SwitchJoinOrder(Document document, Element first, Element second)
        {
            var join = document.Joins.Find(j => IsPair(j, first.Id, second.Id) || IsPair(j, second.Id, first.Id));
            if (join == null) return;
            document.Joins.Remove(join);
            document.Joins.Add(Tuple.Create(join.Item2, join.Item1));
        }

        public static ICollection<ElementId> GetJoinedElements(Document document, Element element)
        {
            var ids = new List<ElementId>();
            foreach (var j in document.Joins)
            {
                if (j.Item1 == element.Id) ids.Add(j.Item2);
                else if (j.Item2 == element.Id) ids.Add(j.Item1);
            }
            return ids;
        }

        private static bool IsPair(Tuple<ElementId, ElementId> join, ElementId cutting, ElementId cut) =>
            join.Item1 == cutting && join.Item2 == cut;
    }
}
