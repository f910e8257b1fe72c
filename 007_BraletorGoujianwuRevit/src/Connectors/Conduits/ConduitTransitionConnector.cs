/*
 * Applies the shared MEP curve transition connection to Revit conduits without overrides.
 */
using Autodesk.Revit.DB.Electrical;
using Braletor.Goujianwu.Revit.Connectors.Base;

namespace Braletor.Goujianwu.Revit.Connectors.Conduits
{
    class ConduitTransitionConnector : MEPCurveTransitionConnector<Conduit>
    {
    }
}
