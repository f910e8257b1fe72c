using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using Braletor.Goujianwu.Tools.Collection;

namespace Braletor.Goujianwu.UI.Services.Project
{
    /// <summary>
    /// Supplies the place, download and rename actions for the project content bar; place only where the
    /// default operation is supplied (the browsed root is the current project, at most one item selected).
    /// </summary>
    [ImplementLog]
    internal class ProjectContentBarActiveOperationService2 : ProjectContentFileDefaultOperationService
    {
        public ProjectContentBarActiveOperationService2(ICommandProvider provider) : base(provider)
        {
        }

        public override async Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            var layoutOperation = await base.GetOperations(context) == null ? null : GetOperation(PredefinedCommands.ProjectContentLayout, operation =>
            {
                operation.Header = "布置";
            });
            var downloadOperation = GetOperation("ProjectSaveAs", operation =>
            {
                operation.Header = "下载";
            });

            var renameOperation = GetOperation("ProjectRename", operation =>
            {
                operation.Header = "重命名";
            });
            
            // The order of this array is the order in which the actions appear.
            return new[]
            {
                layoutOperation, 
                downloadOperation, 
                renameOperation
            };
        }
    }
}
