/*
 * Presents the contents of one space and partition of a content store as a file system, where each
 * item id is a content id and an injected converter turns contents into directory and file items.
 * Most operations come in pairs: the item overload takes the item's Id and forwards it to the id
 * overload. The id overload calls ContentService, RfaService, UploadService or ContentApplyService
 * and wraps the outcome in a ResultWrapper. The root directory is fetched once and cached, and the
 * cache is cleared when the user signs out. Local uploads keep only .rfa files and rebuild the
 * local folder tree as remote directories before handing files to the upload service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Domain.Creation;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Entities.FileSystem;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.FileSystems
{
    /// <summary>
    /// Base for file systems bound to a fixed space and partition; services arrive through [Inject]
    /// properties, and the constructor already reads UserService, so that property must be set by
    /// the time the constructor body runs.
    /// </summary>
    internal abstract class GoujianwuFileSystem : LogObject, IFileSystem
    {
        /// <summary>
        /// Compared against the lowercased FileInfo extension, which includes the leading dot, so
        /// "Model.RFA" gives ".rfa" and is kept while "model.txt" is dropped.
        /// </summary>
        private string[] SupportedExtensions { get; } = {
            ".rfa"
        };

        /// <summary>
        /// Services below are supplied by the IoC container through the Inject attribute rather
        /// than by the constructor.
        /// </summary>
        [Inject]
        protected IContentApplyService ContentApplyService { get; set; }
        [Inject]
        protected IConverter<IContent, FileSystemItem> ContentFileSystemConverter { get; set; }
        [Inject]
        protected IContentService ContentService { get; set; }
        [Inject]
        protected IImageSourceProvider<IContent> ContentThumbnailProvider { get; set; }
        [Inject]
        protected IRfaService RfaService { get; set; }
        [Inject]
        protected IUploadService UploadService { get; set; }
        [Inject]
        protected IUserService UserService { get; set; }

        /// <summary>
        /// SpaceId and PartitionId are fixed at construction and passed to every service call, so
        /// all operations stay within that one partition.
        /// </summary>
        private EntityId PartitionId { get; }
        /// <summary>
        /// Cache for GetRootDirectory; null means either not loaded yet or cleared by sign-out, and
        /// the next GetRootDirectory call reloads it.
        /// </summary>
        private DirectoryItem RootDirectory { get; set; } = null;
        private EntityId SpaceId { get; }

        internal GoujianwuFileSystem(EntityId spaceId, EntityId partitionId)
        {
            this.SpaceId = spaceId;
            this.PartitionId = partitionId;

            // The handler keeps this instance reachable from UserService for as long as the
            // subscription lasts.
            this.UserService.UserSignedOut += UserService_UserSignedOut;
        }

        void UserService_UserSignedOut(object sender, EventArgs e)
        {
            // Dropping the cached root makes the next GetRootDirectory query the store again, so a
            // later user does not see the previous user's root.
            this.RootDirectory = null;
        }

        #region Methods------------------------------------------------------

        #region IFileSystem

        public async Task<ResultWrapper> CanAccess(FileSystemItem item, FileSystemAccess accessType)
        {
            return await this.CanAccess(item.Id, accessType);
        }

        /// <summary>
        /// Reports success for every item and access type without consulting any service.
        /// </summary>
        public async Task<ResultWrapper> CanAccess(EntityId itemId, FileSystemAccess accessType)
        {
            return await Task.FromResult(ResultWrapper.CreateByBoolean(true, ""));
        }

        public async Task<ResultWrapper<FileSystemItem>> Copy(FileSystemItem sourceItem, DirectoryItem destinationDirectory, bool overwrite, OperationRelatedData data = null)
        {
            return await this.Copy(sourceItem.Id, destinationDirectory.Id, overwrite, null)
                             .ConfigureAwait(false);
        }

        public async Task<ResultWrapper<FileSystemItem>> Copy(EntityId sourceItemId, EntityId destinationDirectoryId, bool overwrite, OperationRelatedData data = null)
        {
            // Issues a single Copy creation request that places a copy of the source content under
            // the destination directory.
            var wrapper = await this.ContentService
                                    .Create(
                                        this.SpaceId,
                                        this.PartitionId, new ContentCreationData(ContentCreationAction.Copy)
                                        {
                                            ParentContentId = destinationDirectoryId,
                                            SourceContentId = sourceItemId
                                        },
                                        data)
                                    .ConfigureAwait(false);
            // The returned data is converted whether or not the call succeeded; the success flag
            // comes only from wrapper.Result and the service's reason is passed on.
            return ResultWrapper<FileSystemItem>.CreateByBoolean(
                wrapper.Result == Result.Success,
                this.ContentFileSystemConverter.Convert(wrapper.Data),
                wrapper.Reason);
        }

        public async Task<ResultWrapper<FileSystemItem[]>> Copy(FileSystemItem[] sourceItems, DirectoryItem destinationDirectory, bool overwrite, OperationRelatedData data = null)
        {
            return await this.Copy(sourceItems.Select(item => item.Id)
                                              .ToArray(),
                                   destinationDirectory.Id,
                                   overwrite,
                                   data)
                             .ConfigureAwait(false);
        }

        public async Task<ResultWrapper<FileSystemItem[]>> Copy(EntityId[] sourceItemIds, EntityId destinationDirectoryId, bool overwrite, OperationRelatedData data = null)
        {
            // All source ids go to the service in one batch Copy request rather than one request
            // per item.
            var wrapper = await this.ContentService
                                    .Create(
                                        this.SpaceId,
                                        this.PartitionId, new ContentsCreationData(ContentsCreationAction.Copy)
                                        {
                                            ParentContentId = destinationDirectoryId,
                                            SourceContentIds = sourceItemIds
                                        },
                                        data)
                                    .ConfigureAwait(false);
            // If the service returns no data, the null-conditional leaves the item array null
            // instead of throwing.
            return ResultWrapper<FileSystemItem[]>.CreateByBoolean(
                wrapper.Result == Result.Success,
                wrapper.Data?.Select(this.ContentFileSystemConverter.Convert)
                       .ToArray(),
                wrapper.Reason);
        }

        public async Task<ResultWrapper> Delete(FileSystemItem[] items, OperationRelatedData data = null)
        {
            return await this.Delete(items.Select(item => item.Id)
                                          .ToArray(),
                                     data)
                             .ConfigureAwait(false);
        }

        public async Task<ResultWrapper> Delete(EntityId[] itemIds, OperationRelatedData data = null)
        {
            // Deletes every id in one service call and returns the service's result unchanged.
            return await this.ContentService.Delete(this.SpaceId, this.PartitionId, itemIds, data)
                             .ConfigureAwait(false);
        }

        public async Task<ResultWrapper> Execute(EntityId itemId, OperationRelatedData data = null)
        {
            // Execution means fetching the content's detail through RfaService and handing it to
            // ContentApplyService.
            var wrapper = await this.RfaService.GetContentDetail(this.SpaceId, this.PartitionId, itemId)
                             .ConfigureAwait(false);
            if (wrapper.Result == Result.Success)
            {
                var content = wrapper.Data;
                // The outcome of Apply is not inspected, so success here reflects only the detail
                // lookup.
                this.ContentApplyService.Apply(content, data);
                return ResultWrapper.CreateByBoolean(true, "");
            }

            return ResultWrapper.CreateByBoolean(false, wrapper.Reason);
        }

        public async Task<ResultWrapper> Execute(FileItem file, OperationRelatedData data = null)
        {
            return await this.Execute(file.Id, data)
                             .ConfigureAwait(false);
        }

        public async Task<ResultWrapper> Exists(FileSystemItem item)
        {
            return await this.Exists(item.Id);
        }

        public async Task<ResultWrapper> Exists(EntityId itemId)
        {
            // Like CanAccess, reports success for every id without querying the store.
            return await Task.FromResult(ResultWrapper.CreateByBoolean(true, ""));
        }

        public async Task<ResultWrapper<ImageSource>> GenerateThumbnail(FileSystemItem item, Size size)
        {
            return await this.GenerateThumbnail(item.Id, size)
                             .ConfigureAwait(false);
        }

        public async Task<ResultWrapper<ImageSource>> GenerateThumbnail(EntityId itemId, Size size)
        {
            // The content must be looked up first because the thumbnail provider works from
            // content data, not from an id.
            var wrapper = await this.ContentService.LookUp(this.SpaceId, this.PartitionId, itemId)
                                    .ConfigureAwait(false);
            var content = wrapper;
            if (content.Result == Result.Success)
            {
                // Task.Run keeps the provider's image work off the calling thread; the result
                // counts as success only when an image is produced.
                return await Task.Run(
                                     () =>
                                     {
                                        var imageSource =
                                             this.ContentThumbnailProvider.ProvideImageSource(content.Data, size);
                                        return ResultWrapper<ImageSource>.CreateByBoolean(
                                            imageSource != null,
                                            imageSource,
                                            "");
                                     })
                                 .ConfigureAwait(false);
            }

            // A failed lookup yields failure with an empty reason; the lookup's own reason is not
            // carried over.
            return ResultWrapper<ImageSource>.CreateByBoolean(false, null, "");
        }

        public async Task<ResultWrapper<IDetailedContent>> GetDetail(FileSystemItem item, OperationRelatedData data = null)
        {
            return await this.GetDetail(item.Id);
        }

        public async Task<ResultWrapper<IDetailedContent>> GetDetail(EntityId itemId, OperationRelatedData data = null)
        {
            // Unlike Execute, the detail is returned to the caller rather than applied.
            return await this.RfaService.GetContentDetail(this.SpaceId, this.PartitionId, itemId, data)
                             .ConfigureAwait(false);
        }

        public async Task<ResultWrapper<DirectoryItem[]>> GetParent(FileSystemItem item, bool recursive)
        {
            return await this.GetParent(item.Id, recursive)
                             .ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the ancestor directories of an item: the root alone when the item is the root,
        /// otherwise the contents Locate reports, ordered into a root-to-leaf chain when recursive
        /// is true.
        /// </summary>
        public async Task<ResultWrapper<DirectoryItem[]>> GetParent(EntityId itemId, bool recursive)
        {
            var wrapper = await this.GetRootDirectory().ConfigureAwait(false);
            if (wrapper.Result == Result.Success)
            {
                // Answering the root case locally skips a Locate call for an item that has no
                // parent.
                if (itemId.Equals(wrapper.Data.Id))
                    return ResultWrapper<DirectoryItem[]>.CreateByBoolean(true, new[] { wrapper.Data }, "");
                // Locate failure or an empty location both fall through to the failure result at
                // the end.
                var contentWrapper = await this.ContentService.Locate(this.SpaceId, this.PartitionId, itemId, recursive)
                             .ConfigureAwait(false);
                if (contentWrapper.Result == Result.Success)
                {
                    var data = contentWrapper.Data;
                    if (data.Any())
                    {
                        if (recursive)
                        {
                            // Locate's contents are reordered by following parent links; for A
                            // (parent invalid), B (parent A) and C (parent B) given in any order,
                            // the chain comes out A, B, C.
                            var contents = data.ToList();
                            var directories = new List<DirectoryItem>();
                            // The chain's starting point is the content with no parent, marked by
                            // EntityId.InvalidEntityId.
                            var root = contents.FirstOrDefault(c => c.ParentContentId == EntityId.InvalidEntityId);
                            // Without a parentless content there is no place to start the chain,
                            // so the method throws instead of returning a failure.
                            if (root == null) throw new Exception("Invalid Location");
                            var item = (DirectoryItem) ContentFileSystemConverter.Convert(root);
                            directories.Add(item);
                            var leaf = root;
                            contents.Remove(root);
                            while (contents.Any())
                            {
                                // Each step picks the content whose parent is the previous link;
                                // the list shrinks by one per step, so the loop ends.
                                leaf = contents.FirstOrDefault(c => c.ParentContentId == leaf.Id);
                                // If the chain breaks, any remaining contents are left out of the
                                // result.
                                if (leaf == null) break;
                                contents.Remove(leaf);
                                var dir = (DirectoryItem) ContentFileSystemConverter.Convert(leaf);
                                directories.Add(dir);
                                // Linking Parent lets the caller walk upward from the last
                                // directory to the root.
                                dir.Parent = item;
                                item = dir;
                            }
                            return ResultWrapper<DirectoryItem[]>.CreateByBoolean(
                                true, directories.ToArray(), "");
                        }
                        // Non-recursive results keep Locate's order, and each content is cast to
                        // DirectoryItem, which throws if the converter returns another item type.
                        return ResultWrapper<DirectoryItem[]>.CreateByBoolean(
                           true,
                           data.Select(p => (DirectoryItem)this.ContentFileSystemConverter.Convert(p)).ToArray(),
                           "" );
                    }
                }
            }

            // Every failure path shares this result with an empty reason.
            return ResultWrapper<DirectoryItem[]>.CreateByBoolean(false, null, "");
        }

        /// <summary>
        /// Lazily loads the root as the first content listed with no parent; while loading fails or
        /// yields no directory, the cache stays null and each call retries.
        /// </summary>
        public async Task<ResultWrapper<DirectoryItem>> GetRootDirectory()
        {
            if (this.RootDirectory == null)
            {
                var wrapper = await this.ContentService.ListAll(this.SpaceId, this.PartitionId,
                                                                new ListContentCriteriaEntity {ParentId = null})
                                        .ConfigureAwait(false);
                if (wrapper.Result == Result.Success)
                {
                    // The `as` cast leaves the cache null when the first entry does not convert to
                    // a DirectoryItem.
                    this.RootDirectory = this.ContentFileSystemConverter.Convert(wrapper.Data.FirstOrDefault()) as
                        DirectoryItem;
                }
            }

            return ResultWrapper<DirectoryItem>.CreateByBoolean(this.RootDirectory != null, this.RootDirectory, "");
        }

        public async Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(DirectoryItem directory, ListItemOptions options)
        {
            // A null directory gives a null ParentId, the same criteria GetRootDirectory uses, so
            // the top level is listed.
            return await this.ListItems(directory?.Id, options);
        }

        public async Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(EntityId directoryId, ListItemOptions options)
        {
            // options.Page is dereferenced directly, so callers must always supply paging values.
            var wrapper = await this.ContentService
                                    .ListAll(
                                        this.SpaceId,
                                        this.PartitionId,
                                        new ListContentCriteriaEntity
                                        {
                                            CategoryId = options.CategoryId,
                                            Keyword = options.Pattern,
                                            Page = options.Page.Page,
                                            PageCapacity = options.Page.PageCapacity,
                                            ParentId = directoryId
                                        })
                                    .ConfigureAwait(false);
            if (wrapper.Result == Result.Success)
            {
                // Items are sorted by content Type in descending order before conversion, grouping
                // types together; TotalCount is the service's overall count for paging, not the
                // size of this page.
                return new ResultWrapper<FileSystemItemCollectionEntity>(
                    Result.Success,
                    new FileSystemItemCollectionEntity(
                        wrapper.Data.OrderByDescending(c => c.Type)
                               .Select(this.ContentFileSystemConverter.Convert),
                        wrapper.Data.TotalCount),
                    wrapper.Reason);
            }
            return new ResultWrapper<FileSystemItemCollectionEntity>(Result.Failure, null, wrapper.Reason);
        }

        public async Task<ResultWrapper<DirectoryItem>> MakeDirectory(DirectoryItem parent, string name, OperationRelatedData data = null)
        {
            return await this.MakeDirectory(parent?.Id, name, data);
        }

        public async Task<ResultWrapper<DirectoryItem>> MakeDirectory(EntityId parentId, string name, OperationRelatedData data = null)
        {
            // NewAndPopulate with a name and parent is the creation action used for directories.
            var creationData = new ContentCreationData(ContentCreationAction.NewAndPopulate)
            {
                Name = name,
                ParentContentId = parentId
            };
            var wrapper = await this.ContentService.Create(this.SpaceId, this.PartitionId, creationData, data)
                                    .ConfigureAwait(false);
            // The service result is passed through as is, and the cast throws if the converted
            // item is not a directory.
            return new ResultWrapper<DirectoryItem>(wrapper.Result,
                (DirectoryItem) this.ContentFileSystemConverter.Convert(wrapper.Data), wrapper.Reason);
        }

        public async Task<ResultWrapper> Move(FileSystemItem source, DirectoryItem target, bool overwrite, OperationRelatedData data = null)
        {
            return await this.Move(source.Id, target.Id, overwrite, data);
        }

        /// <summary>
        /// Moving is done by looking up the content and altering its ParentContentId to the target.
        /// </summary>
        public async Task<ResultWrapper> Move(EntityId sourceId, EntityId targetId, bool overwrite, OperationRelatedData data = null)
        {
            var sourceWrapper = await this.ContentService.LookUp(this.SpaceId, this.PartitionId, sourceId)
                                          .ConfigureAwait(false);
            if (sourceWrapper.Result == Result.Success)
            {
                var source = sourceWrapper.Data;
                var alterWrapper = await this.ContentService.Alter(this.SpaceId,
                        this.PartitionId,
                        new AlterEntity<IContent>(source, new AlterContentEntity(source) { ParentContentId = targetId }),
                        data)
                    .ConfigureAwait(false);
                // Reasons from the service are not forwarded; callers see only success or failure.
                return ResultWrapper.CreateByBoolean(alterWrapper.Result == Result.Success, "");
            }
            return ResultWrapper.CreateByBoolean(false, "");
        }

        public async Task<ResultWrapper> Move(FileSystemItem[] sources, DirectoryItem target, bool overwrite, OperationRelatedData data = null)
        {
            return await this.Move(sources.Select(item => item.Id)
                                          .ToArray(),
                                   target.Id,
                                   overwrite,
                                   data)
                             .ConfigureAwait(false);
        }

        public async Task<ResultWrapper> Move(EntityId[] sourceIds, EntityId targetId, bool overwrite, OperationRelatedData data = null)
        {
            // Every id is looked up concurrently, and all lookups finish before a single Alter
            // call sets ParentContentId to targetId for the whole collection.
            var altered = await this.ContentService.Alter(this.SpaceId,
                    this.PartitionId, new AlterEntityCollection<IContent>(
                        Task.WhenAll(
                                sourceIds.Select(async (id) =>
                                {
                                    var wrapper = await this.ContentService.LookUp(this.SpaceId, this.PartitionId, id)
                                        .ConfigureAwait(false);
                                    if (wrapper.Result == Result.Success)
                                    {
                                        return wrapper.Data;
                                    }
                                    // A failed lookup contributes a null entry to the collection
                                    // rather than stopping the batch.
                                    return null;
                                }))
                        .Result,
                        AlterableProperty.ParentContentId,
                        targetId),
                    data)
                .ConfigureAwait(false);
            return ResultWrapper.CreateByBoolean(altered.Result == Result.Success, "");
        }

        public async Task<ResultWrapper> Rename(FileSystemItem item, string newName, OperationRelatedData data = null)
        {
            return await this.Rename(item.Id, newName, data);
        }

        public async Task<ResultWrapper> Rename(EntityId itemId, string newName, OperationRelatedData data = null)
        {
            // Renaming follows the same lookup-then-alter pattern as Move, changing only Name.
            var wrapper = await this.ContentService.LookUp(this.SpaceId, this.PartitionId, itemId).ConfigureAwait(false);
            if (wrapper.Result == Result.Success)
            {
                var content = wrapper.Data;
                var renameWrapper = await this.ContentService.Alter(this.SpaceId, this.PartitionId,
                        new AlterEntity<IContent>(content, new AlterContentEntity(content) {Name = newName}), data)
                                              .ConfigureAwait(false);
                return ResultWrapper.CreateByBoolean(renameWrapper.Result == Result.Success, "");
            }
            return ResultWrapper.CreateByBoolean(false, "");
        }

        public void Store(DirectoryItem target, string[] filePaths, OperationRelatedData data = null)
        {
            // A null target is ignored silently.
            if (null == target)
                return;
            this.Store(target.Id, filePaths);
        }

        /// <summary>
        /// Hands the supported files to the upload service and returns without waiting; for
        /// ["a.rfa", "b.txt", "C.RFA"] only "a.rfa" and "C.RFA" are queued.
        /// </summary>
        public void Store(EntityId targetId, string[] filePaths, OperationRelatedData data = null)
        {
            // An empty list returns early; if filtering removes every file, NewUploads is still
            // called with an empty array.
            if (filePaths.Length == 0)
                return;

            this.UploadService.NewUploads(
                targetId,
                filePaths.Where(file => this.SupportedExtensions.Contains(new System.IO.FileInfo(file).Extension.ToLower()))
                         .ToArray());
        }

        public void Store(DirectoryItem target, string folderPath, string pattern, OperationRelatedData data = null)
        {
            if (null == target)
                return;
            this.Store(target.Id, folderPath, pattern);
        }

        /// <summary>
        /// Mirrors a local folder tree: it creates a remote directory named after the folder,
        /// uploads that folder's files, then repeats for each subfolder. Being async void, it
        /// cannot be awaited and returns to the caller at its first await.
        /// </summary>
        public async void Store(EntityId targetId, string folderPath, string pattern, OperationRelatedData data = null)
        {
            try
            {
                // A blank path ends the call without creating anything.
                if (string.IsNullOrWhiteSpace(folderPath))
                    return;
                var localDir = new System.IO.DirectoryInfo(folderPath);
                // The whole subtree is searched, so a remote directory is created only when some
                // file anywhere below matches the pattern; an .rfa filter is applied only later,
                // so a folder whose matches are all non-rfa files still gets a directory.
                if (localDir.EnumerateFiles(pattern, System.IO.SearchOption.AllDirectories).Any())
                {
                    var wrapper = await this.MakeDirectory(targetId, localDir.Name, data)
                                            .ConfigureAwait(false);
                    if (wrapper.Result == Result.Success)
                    {
                        var directory = wrapper.Data;
                        // Only files directly in this folder are uploaded here; deeper files are
                        // handled by the recursive calls below.
                        this.Store(
                            directory,
                            localDir.EnumerateFiles(pattern)
                                    .Where(file => this.SupportedExtensions.Contains(file.Extension.ToLower()))
                                    .Select(file => file.FullName)
                                    .ToArray());
                        // Each subfolder goes through the DirectoryItem overload into another
                        // async void call, so subfolders are processed independently and may
                        // finish in any order.
                        localDir.EnumerateDirectories()
                                .Select(dir => dir.FullName)
                                .ToList()
                                .ForEach(path => this.Store(directory, path, pattern));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are caught and passed to the inherited Error method because an async
                // void method has no task through which a caller could observe them.
                this.Error(ex);
            }
        }


        #endregion

        #endregion
    }
}
