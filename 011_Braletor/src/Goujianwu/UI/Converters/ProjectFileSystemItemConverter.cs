/*
 * Presents projects as directory items and resolves items back to projects through the Revit info
 * service, which is fetched from Container on first use. The forward direction is synchronous and
 * returns a completed task. The backward direction awaits the service and returns null on any
 * non-success result.
 */
using System.Threading.Tasks;

using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.FileSystem.Entities;

using IConverter = Braletor.Goujianwu.Tools.Interfaces.IAsyncConverter<Braletor.Goujianwu.Core.Entities.Domain.ProjectEntity,
                                                     Braletor.Goujianwu.UI.FileSystem.Entities.FileSystemItem>;

namespace Braletor.Goujianwu.UI.Converters
{
    internal class ProjectFileSystemItemConverter : LogObject, IConverter
    {
        private IRevitInfoService _revitInfoService;
        private IRevitInfoService RevitInfoService => _revitInfoService ?? (_revitInfoService = Container.GetService<IRevitInfoService>());

        public Task<FileSystemItem> ConvertAsync(ProjectEntity source)
        {
            return Task.FromResult<FileSystemItem>(new DirectoryItem(source.Id)
                                                   {
                                                       Name = source.Name
                                                   });
        }

        public async Task<ProjectEntity> ConvertBackAsync(FileSystemItem target)
        {
            // The lookup uses the item's Id directly, with no null check on the target, so a null
            // target throws.
            var result = await RevitInfoService.GetProject(target.Id);
            return result.Result == Result.Success ? result.Data : null;
        }
    }
}
