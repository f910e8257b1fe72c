/*
 * Decides whether a file system item may be selected by converting it back to a
 * ProjectContentEntity and delegating to IProjectContentService.CanSave. A null item, or one that
 * converts to null, yields false without calling the service. Both dependencies are resolved
 * lazily from Container and cached after the first non-null result.
 */
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Services;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.UI.Services.Project
{
    internal class ProjectFileSystemSelectionService : BaseFileSystemSelectionService
    {
        private IConverter<ProjectContentEntity, FileSystemItem> _converter;
        private IProjectContentService _projectContentService;

        private IConverter<ProjectContentEntity, FileSystemItem> ContentConverter =>
            _converter ?? (_converter = Container.GetService<IConverter<ProjectContentEntity, FileSystemItem>>());

        private IProjectContentService ProjectContentService =>
            _projectContentService ?? (_projectContentService = Container.GetService<IProjectContentService>());

        public override Task<bool> CanSelect(FileSystemItem item)
        {
            if (item == null) return Task.FromResult(false);
            var content = ContentConverter.ConvertBack(item);
            return content != null
                ? ProjectContentService.CanSave(content)
                : Task.FromResult(false);
        }
    }
}
