/*
 * Applies the shared MEP curve rail connection to Revit cable trays with no changes.
 */
using Autodesk.Revit.DB.Electrical;
using Braletor.Goujianwu.Revit.Connectors.Base;

namespace Braletor.Goujianwu.Revit.Connectors.CableTrays
{
    internal class CableTrayRailConnector : MEPCurveRailConnector<CableTray> { }
}
