/*
 * Joins two collinear pipe curves end to end, for pipes, ducts, cable trays and bus ducts.
 * GeneralConnect compares width and height. When either differs by more than 1E-06, a transition
 * fitting is placed between the facing ends. When both match, the second curve is deleted and the
 * first is stretched over both, keeping any connections at their outer ends.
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
    /// 管道变径连接器，用来完成异径管道的连接，目前适用于水管，风管，电缆桥架，母线槽等MEP管
    /// </summary>
    internal abstract class MEPCurveTransitionConnector<T> : ParalleledMEPCurveConnector<T> where T:MEPCurve
	{
		#region Constructor

		protected MEPCurveTransitionConnector()
		{
		}

		#endregion

		#region Method

		public sealed override bool CanConnect(MEPCurveConnectContext<T> context)
		{
			// Sealed so every subclass keeps the collinear requirement.
			return base.CanConnect(context) && context.Line1.IsColinearWith(context.Line2);
		}

		protected override void EllipseMEPCurveConnect(MEPCurveConnectContext<T> context)
		{
			this.GeneralConnect(context);
		}

		protected virtual void Merge(MEPCurveConnectContext<T> context)
		{
			var t1P1 = context.Line1.GetEndPoint(0);
			var t1P2 = context.Line1.GetEndPoint(1);
			var t2P1 = context.Line2.GetEndPoint(0);
			var t2P2 = context.Line2.GetEndPoint(1);
			var fartherThan = t2P1.Farthest(t1P1, t1P2);
			var fartherThanForT2 = t1P1.Farthest(t2P1, t2P2);
			var curve1NearestConnector = context.Curve1.GetConnectorNearestToPoint(fartherThan);
			var curve2NearestConnector = context.Curve2.GetConnectorNearestToPoint(fartherThanForT2);
			var coupledConnector1 = curve1NearestConnector.GetCoupledConnector();
			var coupledConnector2 = curve2NearestConnector.GetCoupledConnector();
            // The fittings attached at the outer ends are detached and remembered first. That way
            // they can be reattached after Curve2 is deleted and Curve1 is stretched.
            coupledConnector1?.DisconnectFrom( curve1NearestConnector);
            coupledConnector2?.DisconnectFrom( curve2NearestConnector);
            Line newLine1 = Line.CreateBound(fartherThan, fartherThanForT2);
			context.Curve1.Document.Delete(context.Curve2.Id);
			context.Curve1.SetBaseLine(newLine1, false);

            if (coupledConnector1 is null)
            {
            }
            else
            {
                // Each saved connector goes to the stretched curve's connector nearest its old
                // position.
                coupledConnector1.ConnectTo(context.Curve1.GetConnectorNearestToPoint(fartherThan));
            }
            coupledConnector2?.ConnectTo(context.Curve1.GetConnectorNearestToPoint(fartherThanForT2));
		}

		protected override void OvalMEPCurveConnector(MEPCurveConnectContext<T> context)
		{
			this.GeneralConnect(context);
		}

		protected override void RectangularMEPCurveConnect(MEPCurveConnectContext<T> context)
		{
			this.GeneralConnect(context);
		}

		[TaskDialogTranslationExceptionHandler(typeof(InvalidOperationException), "Default transition not set to create the connection", "没有设置默认变径管,无法完成连接")]
        protected virtual void TransitionConnect(MEPCurveConnectContext<T> context)
		{
			var t1P1 = context.Line1.GetEndPoint(0);
			var t1P2 = context.Line1.GetEndPoint(1);
			var t2P1 = context.Line2.GetEndPoint(0);
			var t2P2 = context.Line2.GetEndPoint(1);
			// These are the facing inner ends. In the 0 to 5 and 7 to 12 example they are 5 on
			// Curve1 and 7 on Curve2.
			var theNearestPoint = t2P1.Nearest(t1P1, t1P2);
			var projection = t1P1.Nearest(t2P1, t2P2);
			try
			{
				if (ConnectPartProvider.GetTransition(context.Curve1, context.Curve2, context.Options) is null)
				{
					throw new InvalidOperationException("Default transition not set to create the connection");
				}
                // The transition goes between the connectors at those inner ends, and only after a
                // default transition part was found.
                ActiveDocument.Create.NewTransitionFitting(context.Curve1.GetConnectorNearestToPoint(theNearestPoint), context.Curve2.GetConnectorNearestToPoint(projection));
			}
			catch (Exception)
			{
				throw;
			}
		}

		private void GeneralConnect(MEPCurveConnectContext<T> context)
        {
            // Sizes are compared through width and height with a 1E-06 tolerance. Differences
            // smaller than that count as the same size and lead to a merge.
            if (Math.Abs(context.Curve1.GetWidth() - context.Curve2.GetWidth()) > 1E-06 || Math.Abs(context.Curve1.GetHeight() - context.Curve2.GetHeight()) > 1E-06)
            {
                this.TransitionConnect(context);
                return;
            }
            this.Merge(context);
        }
		#endregion
	}
}
