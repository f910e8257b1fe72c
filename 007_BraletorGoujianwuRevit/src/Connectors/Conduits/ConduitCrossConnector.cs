/*
 * Binds the shared MEP curve cross connection to Revit conduits and adds no behaviour.
 */
using Autodesk.Revit.DB.Electrical;
using Braletor.Goujianwu.Revit.Connectors.Base;

namespace Braletor.Goujianwu.Revit.Connectors.Conduits
{
    class ConduitCrossConnector : MEPCurveCrossConnector<Conduit>
    {
    }
}
