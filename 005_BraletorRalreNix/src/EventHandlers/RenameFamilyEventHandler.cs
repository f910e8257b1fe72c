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
    public class RenameFamilyEventHandler : ParameterizedExternalEventHandler<Action<bool>>
    {
        private IFamilyTaskService FamilyTaskService => Container.GetService<IFamilyTaskService>();

        public override void Execute(UIApplication app)
        {
            var task = FamilyTaskService.GetTask<FamilyRenameTask>();
            if (app.ActiveUIDocument.Document.GetElement(task.FamilyId) is Family family)
            {
                var result = family.Document.Transaction(() => { family.Name = task.NewName; }, new TransactionOptions("Rename", null));
                EventParameter?.Invoke(result);
            }
        }

        public override string GetName()
        {
            return "Rename Family";
        }
    }
}
