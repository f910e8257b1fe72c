/*
 * Reads the selection from the context on every call, so the operations follow whatever the
 * selection service holds at that moment. Each call is routed to exactly one hook, or yields null
 * directly. A null array from any hook is turned into an empty section by the static
 * BaseOperationService.GetOperations, which also drops null entries.
 */
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.FileSystem.Services
{
    /// <summary>
    /// Chooses the operations by what is selected: nothing, one directory, one file, several
    /// directories, several files, or directories and files together. Each case gives null
    /// (no operations) unless a subclass fills it.
    /// </summary>
    public abstract class SelectionOperationService : BaseOperationService
    {
        protected SelectionOperationService(ICommandProvider provider) : base(provider)
        {
        }

        public override Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            // A null context counts as an empty selection, and GetNoneOperations then receives
            // that null context, so overrides of it must not assume one.
            var items = context?.GetSelectedItems();
            if (items == null || items.Length == 0)
            {
                return GetNoneOperations(context);
            }

            if (items.Length == 1)
            {
                // FileItem is tested before DirectoryItem. A single item of any other
                // FileSystemItem kind gives null without calling a hook.
                switch (items[0])
                {
                    case FileItem file:
                        return GetSingleFileOperations(file, context);
                    case DirectoryItem directory:
                        return GetSingleDirectoryOperations(directory, context);
                    default:
                        return Task.FromResult((OperationEntity[])null);
                }
            }

            // For example, two files and one directory make both flags true and go to
            // GetMultiItemsOperations, while two files alone go to GetMultiFilesOperations.
            var containsFile = items.Any(item => item is FileItem);
            var containsDirectory = items.Any(item => item is DirectoryItem);
            if (containsFile && containsDirectory)
            {
                return GetMultiItemsOperations(context);
            }

            if (containsFile)
            {
                return GetMultiFilesOperations(context);
            }

            // This point is reached only when no item is a FileItem. If no item is a DirectoryItem
            // either, because every item is of some other kind, the result is null.
            return containsDirectory
                ? GetMultiDirectoriesOperations(context)
                : Task.FromResult((OperationEntity[])null);
        }

        /// <summary>
        /// The multi-item hooks receive only the context, so an override reads the items through
        /// context.GetSelectedItems().
        /// </summary>
        protected virtual Task<OperationEntity[]> GetMultiDirectoriesOperations(IFileSystemContext context)
        {
            return Task.FromResult((OperationEntity[])null);
        }

        protected virtual Task<OperationEntity[]> GetMultiFilesOperations(IFileSystemContext context)
        {
            return Task.FromResult((OperationEntity[])null);
        }

        protected virtual Task<OperationEntity[]> GetMultiItemsOperations(IFileSystemContext context)
        {
            return Task.FromResult((OperationEntity[])null);
        }

        protected virtual Task<OperationEntity[]> GetNoneOperations(IFileSystemContext context)
        {
            return Task.FromResult((OperationEntity[])null);
        }

        protected virtual Task<OperationEntity[]> GetSingleDirectoryOperations(DirectoryItem directory, IFileSystemContext context)
        {
            return Task.FromResult((OperationEntity[])null);
        }

        protected virtual Task<OperationEntity[]> GetSingleFileOperations(FileItem file, IFileSystemContext context)
        {
            return Task.FromResult((OperationEntity[])null);
        }
    }
}
