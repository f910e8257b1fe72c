/*
 * Revit task holding the path that NewProjectTemplateDocumentEventHandler reads.
 */
using Braletor.Goujianwu.Revit.Entities;

namespace Braletor.RalreNix.Entities
{
    internal class NewProjectTemplateDocumentTask : RevitTask
    {
        public string TemplateFilePath { get; set; }
    }
}
