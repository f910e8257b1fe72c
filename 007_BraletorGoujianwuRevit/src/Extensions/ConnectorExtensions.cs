using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Internal;
using Braletor.Goujianwu.Revit.Options;

namespace Braletor.Goujianwu.Revit.Extensions
{
    public static class ConnectorExtensions
    {
        /// <summary>
        /// End and curve connectors join physically; logical ones only tie an element to its
        /// system.
        /// </summary>
        public static bool IsPhysical(this Connector connector)
        {
            return connector.ConnectorType == ConnectorType.End || connector.ConnectorType == ConnectorType.Curve || connector.ConnectorType == ConnectorType.Physical;
        }

        /// <summary>
        /// The physical connector of another element this one is joined to, or null.
        /// </summary>
        public static Connector GetCoupledConnector(this Connector connector)
        {
            return connector.AllRefs.OfType<Connector>().FirstOrDefault(other => other.Owner.Id != connector.Owner.Id && other.IsPhysical());
        }

        /// <summary>
        /// Adds the connector's owner to the found curves when it is a T, or searches on through
        /// it when it is a fitting; other owners end the search here.
        /// </summary>
        internal static void GetConnectedCurves<T>(this Connector connector, SearchConnectedMEPCurveOptions<T> options, SearchConnectedMEPCurveContext<T> context) where T : MEPCurve
        {
            switch (connector.Owner)
            {
                case T curve:
                    context.Curves.Add(curve);
                    break;
                case FamilyInstance instance:
                    instance.GetConnectedCurves(options, context);
                    break;
            }
        }
    }
}
