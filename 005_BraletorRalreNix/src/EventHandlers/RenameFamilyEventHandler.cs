using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Galrovio.Revit.EventHandlers;
using Braletor.Goujianwu.Revit.Options;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Revit.Extensions;

namespace Braletor.RalreNix.EventHandlers
{
    /// <summary>
    /// Renames the queued family inside a transaction in the family's own document and reports
    /// success as a bool through EventParameter.
    /// </summary>
    public class RenameFamilyEventHandler : ParameterizedExternalEventHandler<Action<bool>>
    {
        private IFamilyTaskService FamilyTaskService => Container.GetService<IFamilyTaskService>();

        public override void Execute(UIApplication app)
        {
            try
            {
                var task = FamilyTaskService.GetTask<FamilyRenameTask>();
                // The family is looked up in its own document, which need not be the active one;
                // an id that is no family there answers false, as does a rename Revit refuses.
                EventParameter?.Invoke(task.Document.GetElement(task.FamilyId) is Family family &&
                    family.Document.Transaction(() => { family.Name = task.NewName; }, new TransactionOptions("Rename", null)));
            }
            catch (Exception e)
            {
                Error(e);
                // The caller gets false rather than no answer, whether the failure came from the
                // lookup or the rename.
                EventParameter?.Invoke(false);
            }
        }

        /// <summary>
        /// Name Revit reports for this external event.
        /// </summary>
        public override string GetName()
        {
            return "Rename Family";
        }
    }
}
