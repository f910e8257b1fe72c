/*
 * Supplies no navigation operations for project content. GetOperations completes with a null array
 * rather than an empty one, so callers receive null.
 */
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;

namespace Braletor.Goujianwu.UI.Services.Project
{
    [ImplementLog]
    public class ProjectContentNavigationOperationService : BaseOperationService
    {
        public ProjectContentNavigationOperationService(ICommandProvider provider) : base(provider)
        {
        }

        public override Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            return Task.FromResult((OperationEntity[]) null);
        }
    }
}
