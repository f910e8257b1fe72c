/*
 * Adds to the straight-run check that the base lines meet, which rules out parallel and skew
 * pairs.
 */
using Autodesk.Revit.DB;

namespace Braletor.Goujianwu.Revit.Connectors.Base
{
	/// <summary>
	/// 共面管道连接器基类，只接受基线相交（共面且不平行）的两根MEP管
	/// </summary>
	internal abstract class CoplanarMEPCurveConnector<T> : MEPCurveConnector<T> where T : MEPCurve
	{
		public override bool CanConnect(MEPCurveConnectContext<T> context)
		{
			return base.CanConnect(context) && context.Joint != null;
		}
	}
}
