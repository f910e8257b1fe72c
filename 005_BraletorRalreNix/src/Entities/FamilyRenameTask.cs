/*
 * Immutable request to rename one family. RenameFamilyEventHandler fetches it from the family task
 * service and looks up FamilyId in Document before applying NewName.
 */
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Entities;

namespace Braletor.RalreNix.Entities
{
    internal class FamilyRenameTask : RevitTask
    {
        public FamilyRenameTask(Document document, ElementId familyId, string newName)
        {
            Document = document;
            FamilyId = familyId;
            NewName = newName;
        }

        /// <summary>The family's own document, not necessarily the active one.</summary>
        public Document Document { get; }
        public ElementId FamilyId { get; }
        public string NewName { get; }
    }
}
