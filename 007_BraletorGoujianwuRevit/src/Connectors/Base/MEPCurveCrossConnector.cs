using System;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Entities;
using Braletor.Goujianwu.Revit.Exceptions;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Goujianwu.Revit.Options;

namespace Braletor.Goujianwu.Revit.Connectors.Base
{
	/// <summary>
	/// 管道四通连接器，用来完成交叉管道的四通连接，目前适用于水管，风管，电缆桥架，母线槽等MEP管
	/// </summary>
	internal abstract class MEPCurveCrossConnector<T> : CoplanarMEPCurveConnector<T> where T : MEPCurve
	{
		#region Constructor

		protected MEPCurveCrossConnector()
		{
		}

		#endregion

		#region Method

		/// <summary>
		/// Accepts runs that cross, each holding the joint inside its length.
		/// </summary>
		public override bool CanConnect(MEPCurveConnectContext<T> context)
		{
			return base.CanConnect(context) && context.IsJointOnLine1 && context.IsJointOnLine2;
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

		[TaskDialogTranslationExceptionHandler(typeof(InvalidOperationException), "Default cross not set to create the connection", ExceptionTranslations.DefaultCrossNotSetExceptionTranslation)]
		private void GeneralConnect(MEPCurveConnectContext<T> context)
		{
			// Checking for a cross first turns a missing default cross into the translated
			// message above and leaves the runs whole.
			if (ConnectPartProvider.GetCross(context.Curve1, context.Curve2, context.Options) is null)
			{
				throw new InvalidOperationException("Default cross not set to create the connection");
			}
			// Both runs are split at the joint; the halves of each run are the cross's
			// opposite ends.
			var joint = context.Joint;
			var parts1 = context.Curve1.BreakAt(joint, new BreakMEPCurveOptions(), false);
			var parts2 = context.Curve2.BreakAt(joint, new BreakMEPCurveOptions(), false);
			ActiveDocument.Create.NewCrossFitting(parts1.Original.GetConnectorNearestToPoint(joint), parts1.Created.GetConnectorNearestToPoint(joint),
				parts2.Original.GetConnectorNearestToPoint(joint), parts2.Created.GetConnectorNearestToPoint(joint));
		}

		#endregion
	}
}
