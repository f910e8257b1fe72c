/*
 * Asks Revit to open a file, or to start a new project from a template file path, and reports
 * success.
 */
using System.Security.Policy;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IRevitApplicationService
    {
        Task<bool> NewProjectTemplateDocument(string templateFileFullName);

        Task<bool> OpenRevitDocument(string revitFileFullName);
    }
}
