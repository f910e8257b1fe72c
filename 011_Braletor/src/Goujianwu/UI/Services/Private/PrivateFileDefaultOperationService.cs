/*
 * Restricts the default file operations to selections of at most one item. A null selection counts
 * as zero, so zero or one selected item gets the base result and two or more get null.
 */
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.Services.Private;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.UI.Services.Private
{
    internal class PrivateFileDefaultOperationService : FileDefaultOperationService
    {
        public PrivateFileDefaultOperationService(ICommandProvider provider) : base(provider)
        {
        }

        public override async Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            if ((context.GetSelectedItems()?.Length ?? 0) <= 1)
            {
                return await base.GetOperations(context);
            }
            return null;
        }
    }
}
