/*
 * Applies the shared non-coplanar MEP curve connection to Revit conduits, with no additions.
 */
using Autodesk.Revit.DB.Electrical;
using Braletor.Goujianwu.Revit.Connectors.Base;

namespace Braletor.Goujianwu.Revit.Connectors.Conduits
{
    class NonCoplanarConduitConnector : NonCoplanarMEPCurveConnector<Conduit>
    {
    }
}
