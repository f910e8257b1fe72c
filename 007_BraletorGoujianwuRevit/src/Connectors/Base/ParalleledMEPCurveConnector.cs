/*
 * Accepts a pair of straight runs only when their directions are parallel, as IsParalleledWith
 * judges them; the joint is not consulted.
 */
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Extensions;

namespace Braletor.Goujianwu.Revit.Connectors.Base
{
	/// <summary>
	/// 平行管道连接器基类，只接受方向平行的两根MEP管
	/// </summary>
	internal abstract class ParalleledMEPCurveConnector<T> : MEPCurveConnector<T> where T : MEPCurve
	{
		public override bool CanConnect(MEPCurveConnectContext<T> context)
		{
			return base.CanConnect(context) && context.Line1.Direction.IsParalleledWith(context.Line2.Direction);
		}
	}
}
