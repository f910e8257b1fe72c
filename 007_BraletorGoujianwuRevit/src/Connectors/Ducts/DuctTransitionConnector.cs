/*
 * Applies the shared MEP curve transition connection to Revit ducts, adding nothing.
 */
using Autodesk.Revit.DB.Mechanical;
using Braletor.Goujianwu.Revit.Connectors.Base;

namespace Braletor.Goujianwu.Revit.Connectors.Ducts
{
    class DuctTransitionConnector : MEPCurveTransitionConnector<Duct>
    {
    }
}
