using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Connectors.Base;
using Braletor.Goujianwu.Revit.Entities;
using Braletor.Goujianwu.Revit.Options;

namespace Braletor.Goujianwu.Revit.Extensions
{
    public static class MEPCurveExtensions
    {
        /// <summary>
        /// Splits the curve at the point: the curve keeps the part from its start to the point,
        /// a copy takes the part from the point to its end, along with the connection at that end.
        /// </summary>
        public static BrokenMEPCurves<T> BreakAt<T>(this T curve, XYZ point, BreakMEPCurveOptions options, bool withTransaction = true) where T : MEPCurve
        {
            return curve.Document.Transaction(() =>
            {
                var line = curve.GetBaseCurve<Line>();
                var end = line.GetEndPoint(1);
                var endConnector = curve.GetConnectorNearestToPoint(end);
                var coupledConnector = endConnector.GetCoupledConnector();
                coupledConnector?.DisconnectFrom(endConnector);
                var created = curve.Copy<T>(false).SetBaseLine(Line.CreateBound(point, end), false);
                curve.SetBaseLine(Line.CreateBound(line.GetEndPoint(0), point), false);
                coupledConnector?.ConnectTo(created.GetConnectorNearestToPoint(end));
                return new BrokenMEPCurves<T>(curve, created);
            }, withTransaction ? new TransactionOptions("Break MEP Curve") : null);
        }

        /// <summary>
        /// False when another is null or no connector of T handles the pair.
        /// </summary>
        public static bool CanConnect<T>(this T curve, T another, MEPCurveConnectOptions options = null) where T : MEPCurve
        {
            if (another == null)
            {
                return false;
            }
            var context = new MEPCurveConnectContext<T>(curve, another, options ?? new MEPCurveConnectOptions());
            return MEPCurveConnectors.Of<T>().Any(connector => connector.CanConnect(context));
        }

        /// <summary>
        /// Joins the two curves with the first connector of T that handles the pair (elbow, tee,
        /// cross, transition, rail or non-coplanar link).
        /// </summary>
        /// <exception cref="InvalidOperationException">No connector handles the pair.</exception>
        public static void Connect<T>(this T curve, T another, MEPCurveConnectOptions options = null, bool withTransaction = true) where T : MEPCurve
        {
            var context = new MEPCurveConnectContext<T>(curve, another, options ?? new MEPCurveConnectOptions());
            var connector = MEPCurveConnectors.Of<T>().FirstOrDefault(c => c.CanConnect(context));
            if (connector == null)
            {
                throw new InvalidOperationException("Connection between the two curves is not supported");
            }
            curve.Document.Transaction(() => connector.Connect(context), withTransaction ? new TransactionOptions("Connect MEP Curves") : null);
        }

        /// <summary>
        /// A copy of the curve in the same place, of the same type and size, connected to nothing.
        /// </summary>
        public static T Copy<T>(this T curve, bool withTransaction = true) where T : MEPCurve
        {
            return curve.Document.Transaction(
                () => curve.Document.GetElement(ElementTransformUtils.CopyElement(curve.Document, curve.Id, XYZ.Zero).First()) as T,
                withTransaction ? new TransactionOptions("Copy MEP Curve") : null);
        }

        /// <summary>
        /// Null when the curve has no location curve of that kind.
        /// </summary>
        public static TCurve GetBaseCurve<TCurve>(this MEPCurve curve) where TCurve : Curve
        {
            return (curve.Location as LocationCurve)?.Curve as TCurve;
        }

        public static Connector GetConnectorNearestToPoint(this MEPCurve curve, XYZ point)
        {
            return curve.GetPhysicalConnectors().OrderBy(connector => connector.Origin.DistanceTo(point)).FirstOrDefault();
        }

        /// <summary>
        /// Size across the curve: the diameter of a round curve, else its width.
        /// </summary>
        public static double GetWidth(this MEPCurve curve)
        {
            var connector = curve.GetPhysicalConnectors().First();
            return connector.Shape == ConnectorProfileType.Round ? connector.Radius * 2 : connector.Width;
        }

        /// <summary>
        /// Size up the curve: the diameter of a round curve, else its height.
        /// </summary>
        public static double GetHeight(this MEPCurve curve)
        {
            var connector = curve.GetPhysicalConnectors().First();
            return connector.Shape == ConnectorProfileType.Round ? connector.Radius * 2 : connector.Height;
        }

        /// <summary>
        /// The point where the base lines of the two curves, taken unbound, meet; null when they
        /// do not.
        /// </summary>
        public static XYZ GetJoint(this MEPCurve curve, MEPCurve another)
        {
            return curve.GetBaseCurve<Line>().GetJointWith(another.GetBaseCurve<Line>(), false);
        }

        public static IEnumerable<Connector> GetPhysicalConnectors(this MEPCurve curve)
        {
            return curve.ConnectorManager.Connectors.OfType<Connector>().Where(connector => connector.IsPhysical());
        }

        /// <summary>
        /// The name of the curve's type.
        /// </summary>
        public static string GetTypeName(this MEPCurve curve)
        {
            return curve.GetElementType()?.Name;
        }

        /// <summary>
        /// Moves the curve onto the line; its end connectors follow.
        /// </summary>
        public static T SetBaseLine<T>(this T curve, Line baseLine, bool withTransaction = true) where T : MEPCurve
        {
            return curve.Document.Transaction(() =>
            {
                ((LocationCurve)curve.Location).Curve = baseLine;
                return curve;
            }, withTransaction ? new TransactionOptions("Set Base Line") : null);
        }
    }
}
