/*
 * Declares the asynchronous contract for browsing and changing a file system from the UI. Every
 * operation except GetRootDirectory has overloads taking loaded item objects and overloads taking
 * EntityId keys. Results come back as a ResultWrapper, untyped where nothing is returned or typed
 * to carry a payload such as items, an image or a listing. Many methods accept an optional
 * OperationRelatedData that defaults to null.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.Interfaces
{
    public interface IFileSystem
    {
        /// <summary>
        /// The FileSystemAccess value selects whether read or write permission is asked about.
        /// </summary>
        Task<ResultWrapper> CanAccess(FileSystemItem item, FileSystemAccess accessType);

        Task<ResultWrapper> CanAccess(EntityId itemId, FileSystemAccess accessType);

        /// <summary>
        /// Single-item overloads yield one FileSystemItem; the array overloads below yield an
        /// array.
        /// </summary>
        Task<ResultWrapper<FileSystemItem>> Copy(FileSystemItem sourceItem, DirectoryItem destinationDirectory, bool overwrite, OperationRelatedData data = null);

        Task<ResultWrapper<FileSystemItem>> Copy(EntityId sourceItemId, EntityId destinationDirectoryId, bool overwrite, OperationRelatedData data = null);

        Task<ResultWrapper<FileSystemItem[]>> Copy(FileSystemItem[] sourceItems, DirectoryItem destinationDirectory, bool overwrite, OperationRelatedData data = null);

        Task<ResultWrapper<FileSystemItem[]>> Copy(EntityId[] sourceItemIds, EntityId destinationDirectoryId, bool overwrite, OperationRelatedData data = null);

        /// <summary>
        /// Delete takes arrays only; wrap a single item in a one-element array.
        /// </summary>
        Task<ResultWrapper> Delete(FileSystemItem[] items, OperationRelatedData data = null);

        Task<ResultWrapper> Delete(EntityId[] itemIds, OperationRelatedData data = null);

        Task<ResultWrapper> Execute(EntityId itemId, OperationRelatedData data = null);

        /// <summary>
        /// This overload takes a FileItem, so only files, not directories, can be passed as
        /// objects.
        /// </summary>
        Task<ResultWrapper> Execute(FileItem file, OperationRelatedData data = null);

        Task<ResultWrapper> Exists(FileSystemItem item);

        Task<ResultWrapper> Exists(EntityId itemId);

        /// <summary>
        /// The Size argument gives the requested thumbnail dimensions.
        /// </summary>
        Task<ResultWrapper<ImageSource>> GenerateThumbnail(FileSystemItem item, Size size);

        Task<ResultWrapper<ImageSource>> GenerateThumbnail(EntityId itemId, Size size);

        Task<ResultWrapper<IDetailedContent>> GetDetail(FileSystemItem item, OperationRelatedData data = null);

        Task<ResultWrapper<IDetailedContent>> GetDetail(EntityId itemId, OperationRelatedData data = null);

        /// <summary>
        /// Yields an array of directories whether or not recursive is set.
        /// </summary>
        Task<ResultWrapper<DirectoryItem[]>> GetParent(FileSystemItem item, bool recursive);

        Task<ResultWrapper<DirectoryItem[]>> GetParent(EntityId itemId, bool recursive);

        /// <summary>
        /// The only parameterless, unpaired call; its DirectoryItem can seed ListItems or
        /// MakeDirectory.
        /// </summary>
        Task<ResultWrapper<DirectoryItem>> GetRootDirectory();

        Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(DirectoryItem directory, ListItemOptions options);

        Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(EntityId directoryId, ListItemOptions options);

        Task<ResultWrapper<DirectoryItem>> MakeDirectory(DirectoryItem parent, string name, OperationRelatedData data = null);

        Task<ResultWrapper<DirectoryItem>> MakeDirectory(EntityId parentId, string name, OperationRelatedData data = null);

        /// <summary>
        /// Unlike Copy, Move returns no moved items, only the untyped ResultWrapper.
        /// </summary>
        Task<ResultWrapper> Move(FileSystemItem source, DirectoryItem target, bool overwrite, OperationRelatedData data = null);

        Task<ResultWrapper> Move(EntityId sourceId, EntityId targetId, bool overwrite, OperationRelatedData data = null);

        Task<ResultWrapper> Move(FileSystemItem[] sources, DirectoryItem target, bool overwrite, OperationRelatedData data = null);

        Task<ResultWrapper> Move(EntityId[] sourceIds, EntityId targetId, bool overwrite, OperationRelatedData data = null);

        Task<ResultWrapper> Rename(FileSystemItem item, string newName, OperationRelatedData data = null);

        Task<ResultWrapper> Rename(EntityId itemId, string newName, OperationRelatedData data = null);

        /// <summary>
        /// Store returns void, so callers cannot await it or read a result; one pair takes explicit
        /// file paths, the other a folder path with a pattern.
        /// </summary>
        void Store(DirectoryItem target, string[] filePaths, OperationRelatedData data = null);

        void Store(EntityId targetId, string[] filePaths, OperationRelatedData data = null);

        void Store(DirectoryItem target, string folderPath, string pattern, OperationRelatedData data = null);

        void Store(EntityId targetId, string folderPath, string pattern, OperationRelatedData data = null);
    }
}
