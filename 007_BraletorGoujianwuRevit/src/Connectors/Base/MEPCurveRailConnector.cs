/*
 * Joins two parallel pipe runs that are not collinear by adding a sloped link piece, for pipes,
 * ducts, cable trays and bus ducts. CanConnect first checks the geometry: the runs must lie in a
 * horizontal or vertical plane, and their extents along the first run must not overlap. Every
 * profile shape goes through GeneralConnect. It copies the thinner curve and pins one end of the
 * copy to the second run's end nearest the first run's start. It then tilts the copy toward the
 * first run by the angle in the options and trims both pieces to meet at a joint. Finally it
 * connects the copy to both original curves.
 */
using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Braletor.Goujianwu.Revit.Entities;
using Braletor.Goujianwu.Revit.Exceptions;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Goujianwu.Revit.Options;

namespace Braletor.Goujianwu.Revit.Connectors.Base
{
	/// <summary>
	/// 管道轨道连接器，用来完成平行异高管道的连接，目前适用于水管，风管，电缆桥架，母线槽等MEP管
	/// </summary>
	internal abstract class MEPCurveRailConnector<T> : ParalleledMEPCurveConnector<T> where T:MEPCurve
	{
		#region Constructor

		protected MEPCurveRailConnector()
		{
		}

		#endregion

		#region Method

		public override bool CanConnect(MEPCurveConnectContext<T> context)
		{
			// Collinear runs are rejected because a rail link needs a sideways offset between the
			// two runs to bridge.
			return base.CanConnect(context) && !context.Line1.IsColinearWith(context.Line2) && this.CanRailConnect(context);
		}

		protected override void EllipseMEPCurveConnect(MEPCurveConnectContext<T> context)
		{
			this.GeneralConnect(context);
		}

		protected override void OvalMEPCurveConnector(MEPCurveConnectContext<T> context)
		{
			this.GeneralConnect(context);
		}

		protected override void RectangularMEPCurveConnect(MEPCurveConnectContext<T> context)
		{
			this.GeneralConnect(context);
		}

		private bool CanRailConnect(MEPCurveConnectContext<T> context)
		{
			var t1P1 = context.Line1.GetEndPoint(0);
			var t1P2 = context.Line1.GetEndPoint(1);
			var t2P1 = context.Line2.GetEndPoint(0);
			var t2P2 = context.Line2.GetEndPoint(1);
			var v1 = t2P1 - t1P1;
			var v2 = t2P2 - t1P1;
			var z = v1.CrossProduct(v2);
			if (!z.IsParalleledWith(XYZ.BasisZ) && !z.IsPerpendicularWith(XYZ.BasisZ, 1E-06))
			{
				return false;
			}

			var farthestPoint = t2P1.Farthest(t1P1, t1P2);
			var farthestPointOfLine2 = t1P1.Farthest(t2P1, t2P2);
			var projectPoint = context.Line1.Project(farthestPointOfLine2, false);
			var distanceBetweenP1AndProjection = farthestPoint.DistanceTo(projectPoint);
			var sum = context.Line1.Length + context.Line2.Length;
			if (distanceBetweenP1AndProjection - sum >= -0.01)
			{
				return true;
			}
			// A sloped first run, neither vertical nor level, gets a looser limit. The tolerance
			// grows by the perpendicular gap between the runs times the absolute slope.
			if (!(context.Line1.Direction.IsParalleledWith(XYZ.BasisZ) || t1P1.SlopeTo(t1P2).IsEqualTo(0.0)))
			{
				var slope = Math.Abs(t1P1.SlopeTo(t1P2));
				var num = projectPoint.DistanceTo(farthestPointOfLine2) * slope;
				return distanceBetweenP1AndProjection - sum >= -0.01 - num;
			}
			return false;
		}

		/// <exception cref="Autodesk.Revit.Exceptions.InvalidOperationException"></exception><exception cref="Autodesk.Revit.Exceptions.ArgumentsInconsistentException"></exception>
		[TaskDialogTranslationExceptionHandler(typeof(Autodesk.Revit.Exceptions.InvalidOperationException), "Fitting cannot be created between the input connectors because the angle between them is too small or too large.", "无法创建弯头连接，请调整连接点或者管道之间的间隔，然后重试")]
		[TaskDialogTranslationExceptionHandler(typeof(Autodesk.Revit.Exceptions.ArgumentsInconsistentException), "Curve length is too small for Revit's tolerance (as identified by Application.ShortCurveTolerance).\r\nParameter name: endpoints", "出现过短管线，请调整管线长度、位置或重新设置参数，然后重试")]
		private void GeneralConnect(MEPCurveConnectContext<T> context)
		{
			try
			{
				var line1P = context.Line1.GetEndPoint(0);
				var line2P1 = context.Line2.GetEndPoint(0);
				var line2P2 = context.Line2.GetEndPoint(1);
				var nearestPoint = line1P.Nearest(line2P1, line2P2);
				// The link is a copy of the thinner curve, so both originals keep their own sizes.
				var copiedOne = context.ThinnerCurve.Copy<T>(false);
				var baseCurve = copiedOne.GetBaseCurve<Line>();
				Autodesk.Revit.DB.XYZ referencePoint;
				// Whichever end of the copy is picked here, the move places one of its ends
				// exactly on nearestPoint.
				if (baseCurve.ContainsPoint(nearestPoint, true, true))
				{
					referencePoint = nearestPoint.Farthest(baseCurve.GetEndPoint(0), baseCurve.GetEndPoint(1));
				}
				else
				{
					referencePoint = nearestPoint.Nearest(baseCurve.GetEndPoint(0), baseCurve.GetEndPoint(1));
				}
				var translation = nearestPoint - referencePoint;
				ElementTransformUtils.MoveElement(copiedOne.Document, copiedOne.Id, translation);
				// The base line is read again because the move changed it.
				baseCurve = copiedOne.GetBaseCurve<Line>();
				var toOtherFarEndPoint = nearestPoint.Farthest(baseCurve.GetEndPoint(0), baseCurve.GetEndPoint(1)) - nearestPoint;
				var vector = context.Line1.Project(nearestPoint, false) - nearestPoint;
				var axisOfRotation = Line.CreateUnbound(nearestPoint, toOtherFarEndPoint.CrossProduct(vector));
				ElementTransformUtils.RotateElement(copiedOne.Document, copiedOne.Id, axisOfRotation, context.Options.Angle);
				// The joint on Curve1 becomes the shared end. The copy spans from nearestPoint to
				// the joint, and Curve1 is reshaped from its end farthest from nearestPoint to the
				// same joint.
				var jointPoint = copiedOne.GetJoint(context.Curve1);
				copiedOne.SetBaseLine(Line.CreateBound(nearestPoint, jointPoint), false);
				context.Curve1.SetBaseLine(Line.CreateBound(nearestPoint.Farthest(context.Line1.GetEndPoint(0), context.Line1.GetEndPoint(1)), jointPoint), false);
				// Connecting happens only after both base lines are set, so each connection sees
				// the final end positions.
				copiedOne.Connect<T>(context.Curve1, context.Options, false);
				copiedOne.Connect<T>(context.Curve2, context.Options, false);
			}
			catch (Exception)
			{
				throw;
			}
		}

		#endregion
	}
}
