/*
 * Binds the shared MEP curve cross connection to Revit cable trays and adds nothing of its own.
 */
using Autodesk.Revit.DB.Electrical;
using Braletor.Goujianwu.Revit.Connectors.Base;

namespace Braletor.Goujianwu.Revit.Connectors.CableTrays
{
    internal class CableTrayCrossConnector : MEPCurveCrossConnector<CableTray> { }
}
