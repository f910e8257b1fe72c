/*
 * Applies the shared MEP curve rail connection to Revit conduits, adding nothing of its own.
 */
using Autodesk.Revit.DB.Electrical;
using Braletor.Goujianwu.Revit.Connectors.Base;

namespace Braletor.Goujianwu.Revit.Connectors.Conduits
{
    class ConduitRailConnector : MEPCurveRailConnector<Conduit>
    {
    }
}
