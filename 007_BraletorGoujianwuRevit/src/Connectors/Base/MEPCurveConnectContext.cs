using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Goujianwu.Revit.Options;

namespace Braletor.Goujianwu.Revit.Connectors.Base
{
	/// <summary>
	/// 两根待连接MEP管的信息：管道、基线、交点及连接选项，在创建时读取
	/// </summary>
	internal class MEPCurveConnectContext<T> where T : MEPCurve
	{
		#region Constructor

		public MEPCurveConnectContext(T curve1, T curve2, MEPCurveConnectOptions options)
		{
			this.Curve1 = curve1;
			this.Curve2 = curve2;
			this.Options = options;
			this.Line1 = curve1.GetBaseCurve<Line>();
			this.Line2 = curve2.GetBaseCurve<Line>();
			if (this.Line1 != null && this.Line2 != null)
			{
				this.Joint = this.Line1.GetJointWith(this.Line2, false);
			}
		}

		#endregion

		#region Property

		public T Curve1 { get; }

		public T Curve2 { get; }

		/// <summary>
		/// Null when the curve is not straight.
		/// </summary>
		public Line Line1 { get; }

		public Line Line2 { get; }

		public MEPCurveConnectOptions Options { get; }

		/// <summary>
		/// Where the two base lines, taken unbound, meet; null when they are parallel or skew.
		/// </summary>
		public XYZ Joint { get; }

		/// <summary>
		/// The joint lies inside Line1, not at or beyond its ends.
		/// </summary>
		public bool IsJointOnLine1 => this.Joint != null && this.Line1.ContainsPoint(this.Joint, false, false);

		public bool IsJointOnLine2 => this.Joint != null && this.Line2.ContainsPoint(this.Joint, false, false);

		/// <summary>
		/// The curve of the smaller width; Curve1 when both are as wide.
		/// </summary>
		public T ThinnerCurve => this.Curve2.GetWidth() < this.Curve1.GetWidth() ? this.Curve2 : this.Curve1;

		#endregion
	}
}
