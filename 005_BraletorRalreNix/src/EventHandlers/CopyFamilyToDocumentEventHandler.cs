/*
 * Runs as a Revit external event. It takes the pending CopyFamilyTask from the family task
 * service, opens that family for editing, loads the family document into the task's target
 * document and passes the resulting Family to the callback in EventParameter. A failure or a
 * non-editable family passes null to the callback instead. When no task is pending, the callback
 * is not called at all.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Galrovio.Revit.EventHandlers;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Tools.Extensions;

namespace Braletor.RalreNix.EventHandlers
{
    internal class CopyFamilyToDocumentEventHandler : ParameterizedExternalEventHandler<Action<Family>>
    {
        private IFamilyTaskService _familyTaskService;
        /// <summary>
        /// Resolved from the container on first use, then cached in the field.
        /// </summary>
        private IFamilyTaskService FamilyTaskService => _familyTaskService ?? (_familyTaskService = Container.GetService<IFamilyTaskService>());

        public override void Execute(UIApplication app)
        {
            try
            {
                var task = FamilyTaskService.GetTask<CopyFamilyTask>();
                // With no pending copy task there is nothing to do, and the callback is not
                // invoked.
                if (task == null)
                {
                    return;
                }

                // EditFamily works only on editable families; others are answered with null at
                // once.
                if (task.Family.IsEditable)
                {
                    Document doc = task.Family.Document.EditFamily(task.Family);
                    try
                    {
                        // Loads the opened family document into the target document; the returned
                        // Family belongs to the target.
                        Family family = doc.LoadFamily(task.TargetDocument);
                        EventParameter?.Invoke(family);
                    }
                    catch (Exception ex)
                    {
                        Error(ex);
                        EventParameter?.Invoke(null);
                    }
                    finally
                    {
                        // The temporary family document is closed without saving after both
                        // success and failure, so no edit session stays open.
                        if (doc != null)
                        {
                            doc.Close(false);
                        }
                    }
                }
                else
                {
                    EventParameter?.Invoke(null);
                }

            }
            catch (Exception e)
            {
                // Covers failures before the family document is opened, such as resolving the
                // service or the task.
                Error(e);
                EventParameter?.Invoke(null);
            }
        }

        public override string GetName()
        {
            return "Copy Family To Document";
        }
    }
}
