/*
 * Tests whether MEP curves are joined to one another through coupled physical connectors.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Tools.Extensions;

namespace Braletor.Goujianwu.Revit.Extensions
{
    public static class MEPCurvesExtensions
    {
        public static bool AreConnected<T>(this IEnumerable<T> curves) where T : MEPCurve
        {
            return curves.AllPair((first, second) =>
            {
                // A pair counts as connected when some connector of the first curve is coupled to
                // a connector owned by the second; a null first curve gives false.
                return first?.GetPhysicalConnectors().Any(connector => (connector.GetCoupledConnector()?.Owner.Id ?? ElementId.InvalidElementId) == second?.Id) ?? false;
            });
        }
    }
}
