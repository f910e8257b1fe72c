/*
 * Runs a caller-supplied action against the document held by the queued modify task, inside
 * Revit's external-event context. Execute fetches that task from the family task service and
 * passes its target document to the event parameter. Any exception is logged instead of escaping
 * into Revit. Callers must queue the task before raising the event.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Galrovio.Revit.EventHandlers;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.Logger;
using System;

namespace Braletor.RalreNix.EventHandlers
{
    /// <summary>
    /// 用与修改文档内容的事件处理程序
    /// </summary>
    internal class ModifyRevitDocumentEventHandler : ParameterizedExternalEventHandler<Action<Document>>
    {
        private IFamilyTaskService _familyTaskService = null;

        private IFamilyTaskService FamilyTaskService
        {
            get
            {
                // Resolved from the container on first use and cached, so later events reuse the
                // same service.
                return this._familyTaskService ?? (this._familyTaskService = this.Container.GetService<IFamilyTaskService>());
            }
        }

        public override void Execute(UIApplication app)
        {
            try
            {
                var task = this.FamilyTaskService.GetTask<Braletor.RalreNix.Entities.ModifyRevitDocumentTask>();
                // With no queued task there is no document, so the action is not invoked at all.
                if (task == null)
                {
                    return;
                }
                this.EventParameter?.Invoke(task.TargetDocument);
                return;
            }
            catch (Exception ex)
            {
                this.Error(ex);
                return;
            }
        }

        public override String GetName()
        {
            return "Modify Family File";
        }
    }
}
