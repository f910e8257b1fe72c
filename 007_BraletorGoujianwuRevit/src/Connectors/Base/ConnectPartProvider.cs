/*
 * Gives the fitting types used to connect runs, each taken from the element type of curve1 alone,
 * so the first run's type decides the fitting.
 */
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Goujianwu.Revit.Options;

namespace Braletor.Goujianwu.Revit.Connectors.Base
{
	/// <summary>
	/// 连接件提供者：从第一根管道的类型中取得默认的弯头、三通、四通和变径管，没有设置时返回null
	/// </summary>
	internal static class ConnectPartProvider
	{
		public static FamilySymbol GetElbow(MEPCurve curve1, MEPCurve curve2, MEPCurveConnectOptions options)
		{
			return GetCurveType(curve1)?.Elbow;
		}

		public static FamilySymbol GetTee(MEPCurve curve1, MEPCurve curve2, MEPCurve curve3, MEPCurveConnectOptions options)
		{
			return GetCurveType(curve1)?.Tee;
		}

		public static FamilySymbol GetCross(MEPCurve curve1, MEPCurve curve2, MEPCurveConnectOptions options)
		{
			return GetCurveType(curve1)?.Cross;
		}

		public static FamilySymbol GetTransition(MEPCurve curve1, MEPCurve curve2, MEPCurveConnectOptions options)
		{
			return GetCurveType(curve1)?.Transition;
		}

		private static MEPCurveType GetCurveType(MEPCurve curve)
		{
			// A curve whose type is not an MEPCurveType gives null, and each getter passes that on
			// as a null fitting through ?..
			return curve.GetElementType() as MEPCurveType;
		}
	}
}
