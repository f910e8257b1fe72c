/*
 * Applies the shared non-coplanar MEP curve connection to Revit ducts without overrides.
 */
using Autodesk.Revit.DB.Mechanical;
using Braletor.Goujianwu.Revit.Connectors.Base;

namespace Braletor.Goujianwu.Revit.Connectors.Ducts
{
    class NonCoplanarDuctConnector : NonCoplanarMEPCurveConnector<Duct>
    {
    }
}
