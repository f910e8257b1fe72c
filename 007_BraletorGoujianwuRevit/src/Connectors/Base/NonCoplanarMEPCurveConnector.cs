using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Extensions;

namespace Braletor.Goujianwu.Revit.Connectors.Base
{
	/// <summary>
	/// 异面管道连接器，用一段连接管连接两根既不平行也不相交的MEP管
	/// </summary>
	internal abstract class NonCoplanarMEPCurveConnector<T> : MEPCurveConnector<T> where T : MEPCurve
	{
		#region Method

		public override bool CanConnect(MEPCurveConnectContext<T> context)
		{
			return base.CanConnect(context) && context.Joint == null && !context.Line1.Direction.IsParalleledWith(context.Line2.Direction);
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

		private void GeneralConnect(MEPCurveConnectContext<T> context)
		{
			// The link copies the thinner run and lies on the common perpendicular of the two
			// runs, so it meets each run's line; connecting it to each run then gives an elbow
			// where the run ends short of the link and a tee where the link meets its middle.
			var points = context.Line1.GetNearestPoints(context.Line2);
			var link = context.ThinnerCurve.Copy<T>(false).SetBaseLine(Line.CreateBound(points.Item1, points.Item2), false);
			link.Connect<T>(context.Curve1, context.Options, false);
			link.Connect<T>(context.Curve2, context.Options, false);
		}

		#endregion
	}
}
