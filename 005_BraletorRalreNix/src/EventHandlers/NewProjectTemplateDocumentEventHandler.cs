/*
 * Revit external event handler that takes the pending NewProjectTemplateDocumentTask from the
 * family task service. It creates a new project template document from that task's file and shows
 * the document's non-type elements through a new UIDocument. It then hands that UIDocument to the
 * callback stored in EventParameter. If no task is pending, the file is missing, or anything
 * throws, the callback is never called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Galrovio.Revit.EventHandlers;
using Braletor.Goujianwu.Revit.Interfaces;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.Interfaces;

namespace Braletor.RalreNix.EventHandlers
{
    public class NewProjectTemplateDocumentEventHandler : ParameterizedExternalEventHandler<Action<UIDocument>>
    {
        private IFamilyTaskService _familyTaskService;

        private IFamilyTaskService FamilyTaskService
            => _familyTaskService ?? (_familyTaskService = Container.GetService<IFamilyTaskService>());


        public override void Execute(UIApplication app)
        {
            try
            {
                // Null when no such task is pending, and the handler then does nothing.
                var task = FamilyTaskService.GetTask<NewProjectTemplateDocumentTask>();
                if(task == null)
                {
                    return;
                }
                // File.Exists is also false for a null or empty path, so Revit is never asked to
                // open one.
                if (File.Exists(task.TemplateFilePath))
                {
                    Debug($"Revit is creating revit template document from [{task.TemplateFilePath}]");
                    var result = app.Application.NewProjectTemplateDocument(task.TemplateFilePath);
                    //打开后需要把所有的族全部加载出来。
                    ICollection<ElementId> elementIds =
                        new FilteredElementCollector(result).WhereElementIsNotElementType().ToElementIds();
                    var uiDoc = new UIDocument(result);
                    uiDoc.ShowElements(elementIds);
                    // The callback is reached only on this success path, with the new document's
                    // UIDocument.
                    EventParameter?.Invoke(uiDoc);
                    Debug($"Complete creating revit template document from [{task.TemplateFilePath}]");
                }
                else
                {
                    Debug("File is not found!");
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        public override string GetName()
        {
            return "NewProjectTemplateDocument";
        }
    }
}
