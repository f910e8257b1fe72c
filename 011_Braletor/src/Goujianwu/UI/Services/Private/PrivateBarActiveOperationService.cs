/*
 * Supplies the selection-dependent toolbar operations for private files. Selections of several
 * directories and of several files both go to GetMultiItemsOperations, so the two cases produce
 * the same list. An empty selection yields a null array rather than an empty one.
 */
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.UI.Services.Private
{
    internal partial class PrivateBarActiveOperationService : SelectionOperationService
    {
        private IAsyncConverter<IContent, FileSystemItem> _converter;

        /// <summary>
        /// Resolved from Container on first read and then cached in _converter. If the container
        /// returns null, nothing is cached and the lookup repeats on the next read.
        /// </summary>
        private IAsyncConverter<IContent, FileSystemItem> Converter =>
            _converter ?? (_converter = Container.GetService<IAsyncConverter<IContent, FileSystemItem>>());

        public PrivateBarActiveOperationService(ICommandProvider provider) : base(provider)
        {
        }

        protected override Task<OperationEntity[]> GetMultiDirectoriesOperations(IFileSystemContext context)
        {
            return GetMultiItemsOperations(context);
        }

        protected override Task<OperationEntity[]> GetMultiFilesOperations(IFileSystemContext context)
        {
            return GetMultiItemsOperations(context);
        }

        protected override Task<OperationEntity[]> GetNoneOperations(IFileSystemContext context)
        {
            // The cast lets Task.FromResult infer Task<OperationEntity[]> for a bare null.
            return Task.FromResult((OperationEntity[])null);
        }
    }
}
