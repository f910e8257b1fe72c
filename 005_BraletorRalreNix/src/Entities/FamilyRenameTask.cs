using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Entities;

namespace Braletor.RalreNix.Entities
{
    internal class FamilyRenameTask : RevitTask
    {
        public FamilyRenameTask(ElementId familyId, string newName)
        {
            FamilyId = familyId;
            NewName = newName;
        }

        public ElementId FamilyId { get; }
        public string NewName { get; }
    }
}
