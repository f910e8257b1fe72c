using System;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Entities;
using Braletor.Goujianwu.Revit.Exceptions;
using Braletor.Goujianwu.Revit.Extensions;

namespace Braletor.Goujianwu.Revit.Connectors.Base
{
	/// <summary>
	/// 管道弯头连接器，用来完成相交管道的弯头连接，目前适用于水管，风管，电缆桥架，母线槽等MEP管
	/// </summary>
	internal abstract class MEPCurveElbowConnector<T> : CoplanarMEPCurveConnector<T> where T : MEPCurve
	{
		#region Constructor

		protected MEPCurveElbowConnector()
		{
		}

		#endregion

		#region Method

		/// <summary>
		/// Accepts runs whose lines meet beyond or at the ends of both, so neither is to be split.
		/// </summary>
		public override bool CanConnect(MEPCurveConnectContext<T> context)
		{
			return base.CanConnect(context) && !context.IsJointOnLine1 && !context.IsJointOnLine2;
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

		[TaskDialogTranslationExceptionHandler(typeof(InvalidOperationException), "Default elbow not set to create the connection", ExceptionTranslations.DefaultElbowNotSetExceptionTranslation)]
		[TaskDialogTranslationExceptionHandler(typeof(Autodesk.Revit.Exceptions.InvalidOperationException), "Fitting cannot be created between the input connectors because the angle between them is too small or too large.", ExceptionTranslations.ElbowFittingFailedExceptionTranslation)]
		private void GeneralConnect(MEPCurveConnectContext<T> context)
		{
			// Checking for an elbow before the runs change turns a missing default elbow into the
			// translated message above and leaves the runs as they were.
			if (ConnectPartProvider.GetElbow(context.Curve1, context.Curve2, context.Options) is null)
			{
				throw new InvalidOperationException("Default elbow not set to create the connection");
			}
			// Each run keeps its end farther from the joint and is stretched or trimmed so its
			// other end lies on the joint, where the elbow joins both.
			var joint = context.Joint;
			context.Curve1.SetBaseLine(Line.CreateBound(joint.Farthest(context.Line1.GetEndPoint(0), context.Line1.GetEndPoint(1)), joint), false);
			context.Curve2.SetBaseLine(Line.CreateBound(joint.Farthest(context.Line2.GetEndPoint(0), context.Line2.GetEndPoint(1)), joint), false);
			ActiveDocument.Create.NewElbowFitting(context.Curve1.GetConnectorNearestToPoint(joint), context.Curve2.GetConnectorNearestToPoint(joint));
		}

		#endregion
	}
}
