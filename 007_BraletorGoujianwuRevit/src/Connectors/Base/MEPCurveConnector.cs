using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Extensions;

namespace Braletor.Goujianwu.Revit.Connectors.Base
{
	/// <summary>
	/// 管道连接器基类：判断两根MEP管能否由本连接器连接，并按管道截面形状完成连接
	/// </summary>
	internal abstract class MEPCurveConnector<T> where T : MEPCurve
	{
		#region Property

		/// <summary>
		/// The document of the curves being connected, set when Connect starts.
		/// </summary>
		protected Document ActiveDocument { get; private set; }

		#endregion

		#region Method

		/// <summary>
		/// Only straight runs are connected.
		/// </summary>
		public virtual bool CanConnect(MEPCurveConnectContext<T> context)
		{
			return context.Line1 != null && context.Line2 != null;
		}

		/// <summary>
		/// Hands the pair to the connection of the first curve's profile: round, oval or
		/// rectangular.
		/// </summary>
		public void Connect(MEPCurveConnectContext<T> context)
		{
			this.ActiveDocument = context.Curve1.Document;
			switch (context.Curve1.GetPhysicalConnectors().First().Shape)
			{
				case ConnectorProfileType.Rectangular:
					this.RectangularMEPCurveConnect(context);
					break;
				case ConnectorProfileType.Oval:
					this.OvalMEPCurveConnector(context);
					break;
				default:
					this.EllipseMEPCurveConnect(context);
					break;
			}
		}

		protected abstract void EllipseMEPCurveConnect(MEPCurveConnectContext<T> context);

		protected abstract void OvalMEPCurveConnector(MEPCurveConnectContext<T> context);

		protected abstract void RectangularMEPCurveConnect(MEPCurveConnectContext<T> context);

		#endregion
	}
}
