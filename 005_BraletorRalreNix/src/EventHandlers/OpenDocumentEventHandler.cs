using System;
using System.IO;
using Autodesk.Revit.UI;
using Braletor.Galrovio.Revit.EventHandlers;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.Interfaces;

namespace Braletor.RalreNix.EventHandlers
{
    /// <summary>
    /// Opens the file of the queued <see cref="OpenDocumentTask"/> and makes it the active document;
    /// the callback gets the opened document, or null when the file is missing or cannot be opened.
    /// </summary>
    internal class OpenDocumentEventHandler : ParameterizedExternalEventHandler<Action<UIDocument>>
    {
        private IFamilyTaskService _familyTaskService;

        private IFamilyTaskService FamilyTaskService
            => _familyTaskService ?? (_familyTaskService = Container.GetService<IFamilyTaskService>());

        public override void Execute(UIApplication app)
        {
            try
            {
                var task = FamilyTaskService.GetTask<OpenDocumentTask>();
                if (task == null) return;
                EventParameter?.Invoke(File.Exists(task.DocumentFilePath) ? app.OpenAndActivateDocument(task.DocumentFilePath) : null);
            }
            catch (Exception e)
            {
                Error(e);
                EventParameter?.Invoke(null);
            }
        }

        public override string GetName()
        {
            return "OpenDocument";
        }
    }
}
