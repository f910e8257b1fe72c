/*
 * Supplies a do-nothing IFileSystem whose methods all complete at once through Task.FromResult
 * without touching any storage. Access, execute and existence checks answer with wrappers built
 * from true. Lookups, listing, thumbnails, permission checks and every change operation answer
 * with wrappers built from false, and the Store overloads do nothing. Most methods are virtual, so
 * a derived file system can override just the operations it supports. The Reset event can only be
 * raised through the protected OnReset helper.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.Services.FileSystems
{
    /// <summary>
    /// Inherits LogObject, though none of the members below call into it.
    /// </summary>
    internal class BaseFileSystem : LogObject, IFileSystem
    {
        #region Access

        /// <summary>
        /// Every item is reported accessible regardless of accessType, so a derived class that
        /// restricts access must override both overloads, the item one and the id one.
        /// </summary>
        public virtual Task<ResultWrapper> CanAccess(FileSystemItem item, FileSystemAccess accessType)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(true));
        }

        public virtual Task<ResultWrapper> CanAccess(EntityId itemId, FileSystemAccess accessType)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(true));
        }

        #endregion

        #region Execute

        /// <summary>
        /// Reports a result built from true without running anything; overriding only one overload
        /// leaves the other still answering this way.
        /// </summary>
        public virtual Task<ResultWrapper> Execute(EntityId itemId)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(true));
        }

        public virtual Task<ResultWrapper> Execute(FileItem file)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(true));
        }

        #endregion

        #region Exists

        /// <summary>
        /// Both overloads answer true for any item or id.
        /// </summary>
        public virtual Task<ResultWrapper> Exists(FileSystemItem item)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(true));
        }

        public virtual Task<ResultWrapper> Exists(EntityId itemId)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(true));
        }

        /// <summary>
        /// Not virtual, so a subclass cannot override it. It builds from false for any parent, name
        /// and isDirectory, unlike Exists above, which builds from true.
        /// </summary>
        public Task<ResultWrapper<bool?>> CheckExistByName(EntityId parentId, string name, bool isDirectory)
        {
            return Task.FromResult(ResultWrapper<bool?>.CreateByBoolean(false));
        }

        #endregion

        #region GenerateThumbnail

        /// <summary>
        /// No image is produced; both overloads return a wrapper built from false, so callers must
        /// be ready for a missing thumbnail.
        /// </summary>
        public virtual Task<ResultWrapper<ImageSource>> GenerateThumbnail(FileSystemItem item, Size size)
        {
            return Task.FromResult(ResultWrapper<ImageSource>.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper<ImageSource>> GenerateThumbnail(EntityId itemId, Size size)
        {
            return Task.FromResult(ResultWrapper<ImageSource>.CreateByBoolean(false));
        }

        /// <summary>
        /// Returns a completed task holding an empty string rather than null, whatever the item or
        /// size.
        /// </summary>
        public virtual Task<string> GenerateThumbnailUri(FileSystemItem item, Size size)
        {
            return Task.FromResult(string.Empty);
        }

        public virtual Task<string> GenerateThumbnailUri(EntityId itemId, Size size)
        {
            return Task.FromResult(string.Empty);
        }
        #endregion

        #region GetParent

        /// <summary>
        /// The recursive flag is ignored, and no parent chain is ever returned.
        /// </summary>
        public virtual Task<ResultWrapper<DirectoryItem[]>> GetParent(FileSystemItem item, bool recursive)
        {
            return Task.FromResult(ResultWrapper<DirectoryItem[]>.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper<DirectoryItem[]>> GetParent(EntityId itemId, bool recursive)
        {
            return Task.FromResult(ResultWrapper<DirectoryItem[]>.CreateByBoolean(false));
        }

        /// <summary>
        /// Like GetParent, this builds from false, so a subclass has to override it to expose any
        /// root.
        /// </summary>
        public virtual Task<ResultWrapper<DirectoryItem>> GetRootDirectory()
        {
            return Task.FromResult(ResultWrapper<DirectoryItem>.CreateByBoolean(false));
        }

        #endregion

        #region ListItems

        /// <summary>
        /// The options are ignored, and no collection is produced for either a directory object or
        /// an id.
        /// </summary>
        public virtual Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(DirectoryItem directory, ListItemOptions options)
        {
            return Task.FromResult(ResultWrapper<FileSystemItemCollectionEntity>.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(EntityId directoryId, ListItemOptions options)
        {
            return Task.FromResult(ResultWrapper<FileSystemItemCollectionEntity>.CreateByBoolean(false));
        }

        /// <summary>
        /// Non-virtual like CheckExistByName, so a subclass cannot change this lookup, which stays
        /// built from false.
        /// </summary>
        public Task<ResultWrapper<FileSystemItem>> LookUpItem(EntityId itemId)
        {
            return Task.FromResult(ResultWrapper<FileSystemItem>.CreateByBoolean(false));
        }

        #endregion

        #region Reset

        /// <summary>
        /// Raised only through OnReset, since outside code can only subscribe or unsubscribe.
        /// </summary>
        public event EventHandler Reset;

        #endregion

        #region ViewDetail

        /// <summary>
        /// Both overloads build from false, matching CanViewDetail further down.
        /// </summary>
        public virtual Task<ResultWrapper> ViewDetail(EntityId itemId)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper> ViewDetail(FileSystemItem item)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        #endregion

        #region Copy

        /// <summary>
        /// Single-item Copy returns the copied item in its wrapper type. Here the wrapper is built
        /// from false, and the overwrite flag is never read.
        /// </summary>
        public virtual Task<ResultWrapper<FileSystemItem>> Copy(FileSystemItem sourceItem, DirectoryItem destinationDirectory, bool overwrite)
        {
            return Task.FromResult(ResultWrapper<FileSystemItem>.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper<FileSystemItem>> Copy(EntityId sourceItemId, EntityId destinationDirectoryId, bool overwrite)
        {
            return Task.FromResult(ResultWrapper<FileSystemItem>.CreateByBoolean(false));
        }

        /// <summary>
        /// The array overloads return an array wrapper. The array is not inspected, so null, empty
        /// or filled input all get the same result.
        /// </summary>
        public virtual Task<ResultWrapper<FileSystemItem[]>> Copy(FileSystemItem[] sourceItems, DirectoryItem destinationDirectory, bool overwrite)
        {
            return Task.FromResult(ResultWrapper<FileSystemItem[]>.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper<FileSystemItem[]>> Copy(EntityId[] sourceItemIds, EntityId destinationDirectoryId, bool overwrite)
        {
            return Task.FromResult(ResultWrapper<FileSystemItem[]>.CreateByBoolean(false));
        }

        #endregion

        #region Delete

        /// <summary>
        /// Nothing is removed; the result is the same for an empty, null or populated array.
        /// </summary>
        public virtual Task<ResultWrapper> Delete(FileSystemItem[] items)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper> Delete(EntityId[] itemIds)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        #endregion

        #region MakeDirectory

        /// <summary>
        /// The name is not validated here; both overloads build from false for any parent and name.
        /// </summary>
        public virtual Task<ResultWrapper<DirectoryItem>> MakeDirectory(DirectoryItem parent, string name)
        {
            return Task.FromResult(ResultWrapper<DirectoryItem>.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper<DirectoryItem>> MakeDirectory(EntityId parentId, string name)
        {
            return Task.FromResult(ResultWrapper<DirectoryItem>.CreateByBoolean(false));
        }

        #endregion

        #region Move

        /// <summary>
        /// Unlike Copy, the single-item Move overloads return a plain ResultWrapper with no moved
        /// item, while the array overloads below return FileSystemItem[].
        /// </summary>
        public virtual Task<ResultWrapper> Move(FileSystemItem source, DirectoryItem target, bool overwrite)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper> Move(EntityId sourceId, EntityId targetId, bool overwrite)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper<FileSystemItem[]>> Move(FileSystemItem[] sources, DirectoryItem target, bool overwrite)
        {
            return Task.FromResult(ResultWrapper<FileSystemItem[]>.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper<FileSystemItem[]>> Move(EntityId[] sourceIds, EntityId targetId, bool overwrite)
        {
            return Task.FromResult(ResultWrapper<FileSystemItem[]>.CreateByBoolean(false));
        }

        #endregion

        #region Rename

        /// <summary>
        /// newName is ignored, including null or empty values.
        /// </summary>
        public virtual Task<ResultWrapper> Rename(FileSystemItem item, string newName)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper> Rename(EntityId itemId, string newName)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        #endregion

        #region Store

        /// <summary>
        /// All four Store overloads are void with empty bodies, so file paths, folder paths and
        /// patterns are dropped. The caller gets no result or task to await, and these overloads
        /// are not virtual.
        /// </summary>
        public void Store(DirectoryItem target, string[] filePaths)
        {
        }

        public void Store(EntityId targetId, string[] filePaths)
        {
        }

        public void Store(DirectoryItem target, string folderPath, string[] patterns)
        {
        }

        public void Store(EntityId targetId, string folderPath, string[] patterns)
        {
        }

        #endregion

        #region Can


        /// <summary>
        /// The Can checks all build from false, so none of the change operations above is offered,
        /// while CanAccess still builds from true.
        /// </summary>
        public virtual Task<ResultWrapper<bool>> CanCopyTo(FileSystemItem[] items, DirectoryItem directory)
        {
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper<bool>> CanDelete(FileSystemItem[] items)
        {
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper<bool>> CanMakeDirectory(DirectoryItem parent, DirectoryItem directory)
        {
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper<bool>> CanMoveTo(FileSystemItem[] items, DirectoryItem directory)
        {
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper<bool>> CanRename(FileSystemItem item)
        {
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper<bool>> CanUploadTo(DirectoryItem directory)
        {
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(false));
        }

        public virtual Task<ResultWrapper<bool>> CanViewDetail(FileSystemItem item)
        {
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(false));
        }
        #endregion


        /// <summary>
        /// Lets a subclass raise Reset with itself as sender and EventArgs.Empty; the null check
        /// skips the call when nobody has subscribed.
        /// </summary>
        protected void OnReset()
        {
            if (Reset != null)
            {
                Reset(this, EventArgs.Empty);
            }
        }
    }
}
