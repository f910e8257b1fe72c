/*
 * Lets callers create a document from a template or open a file in Revit and await the outcome.
 * Each method clears earlier tasks of its kind and queues a new task carrying the file path. It
 * then raises the matching external event and returns a task that completes when the handler's
 * callback reports whether a UI document was produced.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Galrovio.Revit.Interfaces;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.EventHandlers;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.Threading;
using System;
using System.Threading.Tasks;

namespace Braletor.RalreNix.Services
{
    internal class RevitApplicationService : LogObject, IRevitApplicationService
    {
        private IExternalEventService _externalEventService = null;

        private IFamilyTaskService _familyTaskService = null;

        private IExternalEventService ExternalEventService
        {
            get
            {
                // Resolved from the container on first use and cached in the field; the family
                // task service below follows the same pattern.
                return this._externalEventService ?? (this._externalEventService = this.Container.GetService<IExternalEventService>());
            }
        }

        private IFamilyTaskService FamilyTaskService
        {
            get
            {
                return this._familyTaskService ?? (this._familyTaskService = this.Container.GetService<IFamilyTaskService>());
            }
        }

        public async Task<Boolean> NewProjectTemplateDocument(String templateFileFullName)
        {
            // Clearing before adding leaves only this request queued, so the handler cannot pick
            // up a template path left by an earlier call.
            this.FamilyTaskService.ClearTasks<NewProjectTemplateDocumentTask>();
            NewProjectTemplateDocumentTask task = new NewProjectTemplateDocumentTask()
            {
                TemplateFilePath = templateFileFullName
            };
            this.FamilyTaskService.AddTask(task);
            // TaskCreator.Run supplies a completion source, and the awaited result is whatever the
            // handler's callback sets on it.
            return await TaskCreator.Run<Boolean>(tcs => 
            {
                this.ExternalEventService.Raise<NewProjectTemplateDocumentEventHandler, Action<UIDocument>>(uiDocument =>
                {
                    // A null UI document counts as failure; any non-null one counts as success.
                    var result = uiDocument != null;
                    tcs.TrySetResult(result);
                });
            });
        }

        /// <summary>
        /// Opens the file in Revit's API context through the open event; true once it is the active
        /// document.
        /// </summary>
        public async Task<Boolean> OpenRevitDocument(String revitFileFullName)
        {
            this.FamilyTaskService.ClearTasks<OpenDocumentTask>();
            this.FamilyTaskService.AddTask(new OpenDocumentTask { DocumentFilePath = revitFileFullName });
            return await TaskCreator.Run<Boolean>(tcs =>
            {
                this.ExternalEventService.Raise<OpenDocumentEventHandler, Action<UIDocument>>(uiDocument => tcs.TrySetResult(uiDocument != null));
            });
        }
    }
}
