/*
 * Revit task whose only added data is a settable target document.
 */
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Entities;

namespace Braletor.RalreNix.Entities
{
    internal class ModifyRevitDocumentTask : RevitTask
    {
        public Document TargetDocument { get; set; }
    }
}
