/*
 * Builds one instance of each concrete class deriving from MEPCurveConnector<> when the class is
 * first touched, and hands out the ones built for one curve type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Braletor.Goujianwu.Revit.Connectors.Base
{
	/// <summary>
	/// One instance of every concrete connector of this assembly (ducts, conduits, cable trays).
	/// </summary>
	internal static class MEPCurveConnectors
	{
		private static readonly object[] All = typeof(MEPCurveConnectors).Assembly.GetTypes()
			.Where(type => !type.IsAbstract && !type.ContainsGenericParameters && IsConnector(type))
			.Select(Activator.CreateInstance)
			.ToArray();

		public static IEnumerable<MEPCurveConnector<T>> Of<T>() where T : MEPCurve
		{
			// Only instances deriving from MEPCurveConnector<T> with this exact T are returned.
			return All.OfType<MEPCurveConnector<T>>();
		}

		private static bool IsConnector(Type type)
		{
			// Walks every base class, since concrete connectors derive through intermediate bases.
			for (var current = type.BaseType; current != null; current = current.BaseType)
			{
				if (current.IsGenericType && current.GetGenericTypeDefinition() == typeof(MEPCurveConnector<>))
				{
					return true;
				}
			}
			return false;
		}
	}
}
