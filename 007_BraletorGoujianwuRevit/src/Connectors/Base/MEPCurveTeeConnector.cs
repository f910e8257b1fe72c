/*
 * Adds a tee between two coplanar pipe curves when their joint lies on exactly one of them. The
 * curve carrying the joint is the main run and the other is the branch. If the two directions are
 * perpendicular, the main run is split at the joint and a subclass's TeeConnect fits the tee among
 * the two halves and the branch. Otherwise a perpendicular stub is copied from the branch and
 * connected to both curves. Every profile shape goes through GeneralConnect.
 */
using System;

using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Entities;
using Braletor.Goujianwu.Revit.Enums;
using Braletor.Goujianwu.Revit.Exceptions;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Goujianwu.Revit.Options;
namespace Braletor.Goujianwu.Revit.Connectors.Base
{
	/// <summary>
	/// 管道三通连接器，用来完成管道的添加三通连接，目前适用于水管，风管，电缆桥架，母线槽等MEP管，以及族实例
	/// </summary>
	internal abstract class MEPCurveTeeConnector<T> : CoplanarMEPCurveConnector<T> where T:MEPCurve
	{
		#region Constructor

		protected MEPCurveTeeConnector()
		{

		}

		#endregion

		#region Method

		private static bool CanTeeConnect(MEPCurveConnectContext<T> context)
		{
            if (context.Joint is null)
            {
                return false;
            }
            // Exactly one line must hold the joint. Joints on both lines or on neither line are
            // not tees here.
            return context.IsJointOnLine1 ^ context.IsJointOnLine2;
		}

		public override bool CanConnect(MEPCurveConnectContext<T> context)
		{
			return base.CanConnect(context) && CanTeeConnect(context);
		}


		protected override void EllipseMEPCurveConnect(MEPCurveConnectContext<T> context)
		{
			this.GeneralConnect(context);
		}

		/// <summary>
		/// 非垂直连接处理模式--(斜三通)
		/// </summary>
		protected virtual void NonPerpendicularTeeConnect(MEPCurveConnectContext<T> context)
		{
            var longerCurve = context.IsJointOnLine1 ? context.Curve1 : context.Curve2;
            var shorterCurve = context.IsJointOnLine1 ? context.Curve2 : context.Curve1;
            var longerLine = context.IsJointOnLine1 ? context.Line1 : context.Line2;
            // The branch end nearest the joint moves 0.01 toward the joint, so the stub starts
            // just inside the branch.
            var theEndPointOfShorterCurve = (context.IsJointOnLine1 ? context.Line2 : context.Line1).GetEndPointNearestToPoint(context.Joint);
			theEndPointOfShorterCurve += (context.Joint - theEndPointOfShorterCurve).Normalize() * 0.01;
			var projection = longerLine.Project(theEndPointOfShorterCurve).XYZPoint;
            // Dropping a perpendicular onto the main run and shrinking it by 0.01 at each end
            // gives the stub a line square to the main run. The stub ends just short of the run.
            var newJoin = Line.CreateBound(theEndPointOfShorterCurve, projection).Extend(LineExtendPosition.Both, -0.01);

            // The stub copies the branch, so it keeps the branch's size and type. Connecting it to
            // the main run and then to the branch closes the path.
            var clonedOne = shorterCurve.Copy<T>(false).SetBaseLine(newJoin, false);
            clonedOne.Connect<T>(longerCurve, context.Options, false);
			clonedOne.Connect<T>(shorterCurve, context.Options, false);
		}

		protected override void OvalMEPCurveConnector(MEPCurveConnectContext<T> context)
		{
			this.GeneralConnect(context);
		}

		[TaskDialogTranslationExceptionHandler(typeof(InvalidOperationException), "Default tee not set to create the connection", "没有设置默认三通,无法完成连接")]
		protected virtual void PerpendicularTeeConnect(MEPCurveConnectContext<T> context)
		{
			try
			{
                var longerCurve = context.IsJointOnLine1 ? context.Curve1 : context.Curve2;
                var shorterCurve = context.IsJointOnLine1 ? context.Curve2 : context.Curve1;
                // The break runs before the fitting check, so the main run is already split when
                // the missing-tee exception is thrown.
                var parts = longerCurve.BreakAt(context.Joint, new BreakMEPCurveOptions(), false);
                if (ConnectPartProvider.GetTee(parts.Original, parts.Created, shorterCurve, context.Options) is null)
                {
                    throw new InvalidOperationException("Default tee not set to create the connection");
                }
                this.TeeConnect(context, parts.Original, parts.Created, shorterCurve);
            }
			catch (Exception)
			{
				throw;
			}
		}

		protected override void RectangularMEPCurveConnect(MEPCurveConnectContext<T> context)
		{
			this.GeneralConnect(context);
		}

		protected abstract void TeeConnect(MEPCurveConnectContext<T> context, T brokenCurve1, T brokenCurve2, T brokenCurve3);

		private void GeneralConnect(MEPCurveConnectContext<T> context)
		{
			if (!(context.IsJointOnLine1 ^ context.IsJointOnLine2))
			{
				return;
			}
			// Perpendicularity uses a 1E-06 tolerance. Anything beyond it goes to the oblique stub
			// path.
			if (!context.Line1.Direction.IsPerpendicularWith(context.Line2.Direction, 1E-06))
			{
				this.NonPerpendicularTeeConnect(context);
				return;
			}
			this.PerpendicularTeeConnect(context);
		}
		#endregion
	}
}
