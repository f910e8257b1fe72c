/*
 * Presents a remote content store, scoped to one space and partition, as a browsable file system
 * whose folders and files are content records fetched through a content service and converted into
 * directory and file items. Services are resolved from a container on first use and kept in
 * fields. The root directory is loaded once under a one-slot semaphore and kept until a user
 * change clears it and raises Reset. Each successful listing replaces a cache of contents that
 * thumbnail lookups search before going remote. Placing, viewing detail, copy, move, rename,
 * delete, folder creation and upload are handed to the content, rfa and upload services, with
 * outcomes wrapped in result wrappers.
 */
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace Braletor.Goujianwu.UI.Services.FileSystems
{
    using Braletor.Goujianwu.Core.Entities.Domain;
    using Braletor.Goujianwu.Core.Entities.Domain.Creation;
    using Braletor.Goujianwu.Core.Entities.Misc;
    using Braletor.Goujianwu.Core.Interfaces;
    using Braletor.Goujianwu.Core.Interfaces.Model;
    using Braletor.Goujianwu.Tools.Interfaces;
    using Braletor.Goujianwu.Tools.Logger;
    using Braletor.Goujianwu.UI.Entities;
    using Braletor.Goujianwu.UI.FileSystem.Entities;
    using Braletor.Goujianwu.UI.FileSystem.Interfaces;
    using IFileSystem = Braletor.Goujianwu.UI.FileSystem.Interfaces.IFileSystem;
    using Braletor.Goujianwu.UI.Interfaces;

    /// <summary>
    /// Abstract base: subclasses supply Module, which tags placement feedback in Execute, and
    /// TriggerRegion, which is sent with every listing query, both the root lookup and ListItems.
    /// </summary>
    internal abstract class GoujianwuFileSystem : LogObject, IFileSystem, IFileBrowser, IFileSystemAvailability
    {
        private IApplicationService _applicationService;

        private IContentApplyService _contentApplyService;

        private IAsyncConverter<IContent, FileSystemItem> _contentFileSystemConverter;

        private IContentService _contentService;

        private IImageSourceProvider<IContent> _contentThumbnailProvider;

        private IRevitInfoService _revitInfoService;

        private IRfaService _rfaService;

        private IUploadService _uploadService;

        private IUserService _userService;

        private IViewService _viewService;

        /// <summary>
        /// One slot, so only one caller at a time can run the root load inside GetRootDirectory;
        /// concurrent first calls wait here and then find the root already set.
        /// </summary>
        private SemaphoreSlim Semaphore { get; } = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Copied into the feedback entity sent after a successful placement.
        /// </summary>
        protected abstract string Module { get; }

        /// <summary>
        /// Passed as the trigger region in every ListContentCriteriaEntity built here, so it
        /// filters both the root lookup and directory listings.
        /// </summary>
        public abstract string TriggerRegion { get; set; }

        /// <summary>
        /// Upload filter: a path is kept when its FileInfo extension, lowercased, is in this list,
        /// so "Door.RFA" passes and "notes.txt" is dropped.
        /// </summary>
        private string[] SupportedExtensions { get; } = new[]
        {
            ".rfa"
        };

        /// <summary>
        /// Together with SpaceId, scopes every call made to the content and rfa services.
        /// </summary>
        private EntityId PartitionId { get; }

        /// <summary>
        /// Holds the contents of the latest successful ListItems page, replaced as a whole each
        /// time; LookUpContent searches it by id before asking the remote service.
        /// </summary>
        public List<IContent> CachedContents { get; set; }

        /// <summary>
        /// Null means not loaded yet or cleared by a user change; GetRootDirectory fills it and
        /// then reuses it.
        /// </summary>
        private DirectoryItem RootDirectory { get; set; }

        private EntityId SpaceId { get; }

        internal GoujianwuFileSystem(EntityId spaceId, EntityId partitionId)
        {
            this.SpaceId = spaceId;
            this.PartitionId = partitionId;

            // When the user service reports a user, the cached root is dropped so the next
            // GetRootDirectory reloads it, and Reset tells listeners to refresh. Reading
            // UserService here resolves that service from the container during construction.
            this.UserService.RegisterHandler(user =>
            {
                this.RootDirectory = null;
                this.OnReset();
            });
        }

        /// <summary>
        /// Lazy resolution: the first read fetches the service from Container and stores it in the
        /// field, and later reads reuse it. Each service property below follows the same pattern.
        /// </summary>
        public IRevitInfoService RevitInfoService
        {
            get
            {
                return _revitInfoService ?? (_revitInfoService = Container.GetService<IRevitInfoService>());
            }
        }

        protected IContentApplyService ContentApplyService
        {
            get
            {
                return _contentApplyService ?? (_contentApplyService = Container.GetService<IContentApplyService>());
            }
        }

        protected IAsyncConverter<IContent, FileSystemItem> ContentFileSystemConverter
        {
            get
            {
                return _contentFileSystemConverter ?? (_contentFileSystemConverter = Container.GetService<IAsyncConverter<IContent, FileSystemItem>>());
            }
        }

        protected IContentService ContentService
        {
            get
            {
                return _contentService ?? (_contentService = Container.GetService<IContentService>());
            }
        }

        protected IImageSourceProvider<IContent> ContentThumbnailProvider
        {
            get
            {
                return _contentThumbnailProvider ?? (_contentThumbnailProvider = Container.GetService<IImageSourceProvider<IContent>>());
            }
        }

        protected IRfaService RfaService
        {
            get
            {
                return _rfaService ?? (_rfaService = Container.GetService<IRfaService>());
            }
        }

        protected IUploadService UploadService
        {
            get
            {
                return _uploadService ?? (_uploadService = Container.GetService<IUploadService>());
            }
        }

        protected IUserService UserService
        {
            get
            {
                return _userService ?? (_userService = Container.GetService<IUserService>());
            }
        }

        protected IViewService ViewService
        {
            get
            {
                return _viewService ?? (_viewService = Container.GetService<IViewService>());
            }
        }

        private IApplicationService ApplicationService
        {
            get
            {
                return _applicationService ?? (_applicationService = Container.GetService<IApplicationService>());
            }
        }

        /// <summary>
        /// Forwards the item's id; a null item throws before the id overload is reached.
        /// </summary>
        public async Task<ResultWrapper> CanAccess(FileSystemItem item, FileSystemAccess accessType)
        {
            return await this.CanAccess(item.Id, accessType);
        }

        /// <summary>
        /// Grants every access type for every id; no check is made against the content service.
        /// </summary>
        public async Task<ResultWrapper> CanAccess(EntityId itemId, FileSystemAccess accessType)
        {
            return await Task.FromResult(ResultWrapper.CreateByBoolean(true));
        }

        /// <summary>
        /// Fetches the full content detail tagged "Placing", then applies it through the apply
        /// service. Success is reported whenever the detail fetch succeeded, whether or not apply
        /// returned data or feedback went through; a failed fetch returns false with the service's
        /// reason.
        /// </summary>
        public async Task<ResultWrapper> Execute(EntityId itemId)
        {
            var result = await this.RfaService.GetContentDetail(this.SpaceId, this.PartitionId, itemId, null, "Placing").ConfigureAwait(false);
            if (result.Result == Result.Succeed)
            {
                IDetailedContent content = result.Data;
                var data = await this.ContentApplyService.Apply(content);
                if (data != null)
                {
                    // Feedback is best effort: any exception while building or sending it is
                    // logged and swallowed, so the placement result is unaffected.
                    try
                    {
                        // notify placement
                        FeedbackEntity feedback = new FeedbackEntity
                        {
                            Module = Module,
                            Type = FeedbackType.File
                        }
                            .SetHeader("id", content.Id.ToString())
                            .SetHeader("familyName", data.FamilyName)
                            .SetHeader("familyTypeName", data.FamilyTypeName);
                        // The project name and path are attached only when the current-project
                        // lookup succeeds and returns a project; otherwise the feedback is sent
                        // with no Content.
                        var projectResult = await this.RevitInfoService.GetCurrentProject();
                        if (projectResult.Result == Result.Succeed)
                        {
                            var project = projectResult.Data;
                            if (project != null)
                            {
                                feedback.Content = new
                                {
                                    name = project.Name,
                                    path = project.PathName
                                };
                            }
                        }
                        await this.ApplicationService.Feedback(feedback);
                    }
                    catch (Exception ex)
                    {
                        this.Error(ex);
                    }
                }
                return ResultWrapper.CreateByBoolean(true);
            }
            else
            {
                return ResultWrapper.CreateByBoolean(false, result.Reason);
            }
        }

        public async Task<ResultWrapper> Execute(FileItem file)
        {
            return await this.Execute(file.Id).ConfigureAwait(false);
        }

        public async Task<ResultWrapper> Exists(FileSystemItem item)
        {
            return await this.Exists(item.Id);
        }

        /// <summary>
        /// Reports every id as existing without querying the service.
        /// </summary>
        public async Task<ResultWrapper> Exists(EntityId itemId)
        {
            return await Task.FromResult(ResultWrapper.CreateByBoolean(true));
        }

        public async Task<ResultWrapper<ImageSource>> GenerateThumbnail(FileSystemItem item, Size size)
        {
            return await this.GenerateThumbnail(item.Id, size).ConfigureAwait(false);
        }

        /// <summary>
        /// Resolves the content through the cache first and then the remote service; success
        /// follows whether the thumbnail provider returned an image, and missing content fails with
        /// a null image.
        /// </summary>
        public async Task<ResultWrapper<ImageSource>> GenerateThumbnail(EntityId itemId, Size size)
        {
            var content = await this.LookUpContent(itemId);
            if (content != null)
            {
                var image = await this.ContentThumbnailProvider.ProvideImageSourceAsync(content, size);
                return ResultWrapper<ImageSource>.CreateByBoolean(image != null, image);
            }
            else
            {
                return ResultWrapper<ImageSource>.CreateByBoolean(false, null);
            }
        }

        public async Task<string> GenerateThumbnailUri(FileSystemItem item, Size size)
        {
            // A null item yields no URI rather than throwing on item.Id.
            if (item == null)
            {
                return null;
            }
            return await this.GenerateThumbnailUri(item.Id, size);
        }

        public async Task<string> GenerateThumbnailUri(EntityId itemId, Size size)
        {
            var content = await this.LookUpContent(itemId);
            if (content != null)
            {
                var uri = (await this.ContentThumbnailProvider.ProvideImageUriAsync(content, size));
                // A null, empty or whitespace URI from the provider is treated the same as missing
                // content and returns null.
                if (!string.IsNullOrWhiteSpace(uri))
                {
                    return uri;
                }
            }

            return null;
        }

        public async Task<ResultWrapper<DirectoryItem[]>> GetParent(FileSystemItem item, bool recursive)
        {
            return await this.GetParent(item.Id, recursive).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the ancestor chain of an item. The root's own id answers with just the root.
        /// Otherwise Locate supplies the ancestors; a failed or empty answer, or a failed root
        /// load, returns false with null data.
        /// </summary>
        public async Task<ResultWrapper<DirectoryItem[]>> GetParent(EntityId itemId, bool recursive)
        {
            var rootResult = await this.GetRootDirectory().ConfigureAwait(false);
            if (rootResult.Result == Result.Succeed)
            {
                if (itemId.Equals(rootResult.Data.Id))
                {
                    return ResultWrapper<DirectoryItem[]>.CreateByBoolean(true, new[] { rootResult.Data });
                }
                var result = await this.ContentService.Locate(this.SpaceId, this.PartitionId, itemId, recursive).ConfigureAwait(false);
                if (result.Result == Result.Succeed && result.Data.Any())
                {
                    if (recursive)
                    {
                        var contents = result.Data.ToList();
                        var plain = new List<DirectoryItem>();
                        // The top ancestor is the one with no valid parent id; if none is present
                        // the method throws, and nothing in this method catches it.
                        var root = contents.FirstOrDefault(c => c.ParentContentId == EntityId.InvalidEntityId);
                        if (root == null)
                        {
                            throw new System.Exception("Invalid Location");
                        }
                        else
                        {
                            // Example: Locate returns B (parent A), A (no parent), C (parent B). A
                            // is found here, then the loop picks B and then C, giving [A, B, C]
                            // with C.Parent = B and B.Parent = A.
                            var tree = (DirectoryItem)await this.ContentFileSystemConverter.ConvertAsync(root);
                            plain.Add(tree);
                            var leaf = root;
                            contents.Remove(root);
                            while (contents.Any())
                            {
                                // Follows the chain downward by matching each remaining item's
                                // parent to the current leaf; when nothing matches, the loop ends
                                // and any unlinked leftovers are left out of the result.
                                leaf = contents.FirstOrDefault(c => c.ParentContentId == leaf.Id);
                                if (leaf == null)
                                {
                                    break;
                                }
                                else
                                {
                                    contents.Remove(leaf);
                                    var child = (DirectoryItem)await this.ContentFileSystemConverter.ConvertAsync(leaf);
                                    plain.Add(child);
                                    // Links each converted child to the item converted just before
                                    // it, so the last array entry can walk back up to the top.
                                    child.Parent = tree;
                                    tree = child;
                                }
                            }
                            return ResultWrapper<DirectoryItem[]>.CreateByBoolean(true, plain.ToArray());
                        }
                    }
                    else
                    {
                        // Without recursion, the items are converted concurrently and returned in
                        // the order the service gave; Task.WhenAll keeps that order.
                        var temp = await Task.WhenAll(result.Data.Select(p => this.ContentFileSystemConverter.ConvertAsync(p)));
                        return ResultWrapper<DirectoryItem[]>.CreateByBoolean(true, temp.Cast<DirectoryItem>().ToArray());
                    }
                }
            }
            return ResultWrapper<DirectoryItem[]>.CreateByBoolean(false, null);
        }

        /// <summary>
        /// Double-checked load: the fast path returns the cached root without locking, and the null
        /// check is repeated inside the lock so a caller that waited does not list again.
        /// </summary>
        public async Task<ResultWrapper<DirectoryItem>> GetRootDirectory()
        {
            try
            {
                if (null != this.RootDirectory)
                {
                    return ResultWrapper<DirectoryItem>.CreateByBoolean(true, this.RootDirectory);
                }
                using (await Semaphore.LockAsync())
                {
                    if (this.RootDirectory == null)
                    {
                        // A null parent id with the trigger region asks for top-level contents;
                        // the first one becomes the root, and it is kept only if the converter
                        // produced a DirectoryItem.
                        var criteria = new ListContentCriteriaEntity
                        {
                            ParentId = null,
                            TriggerRegion = TriggerRegion
                        };
                        var contentsResult = await this.ContentService.ListAll(SpaceId, PartitionId, criteria).ConfigureAwait(false);
                        if (contentsResult.Result == Result.Succeed)
                        {
                            var rootFileSystemItem = await this.ContentFileSystemConverter.ConvertAsync(contentsResult.Data.FirstOrDefault());
                            this.RootDirectory = rootFileSystemItem as DirectoryItem;
                        }
                    }
                    // A failed listing or a non-directory result leaves the root null, so this
                    // reports failure and the next call tries again.
                    return ResultWrapper<DirectoryItem>.CreateByBoolean(null != this.RootDirectory, this.RootDirectory);
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from the converter, is logged and turned into a
                // failed result carrying its message.
                this.Error(e);
                return ResultWrapper<DirectoryItem>.CreateByBoolean(false, null, e.Message);
            }
        }

        public async Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(DirectoryItem directory, ListItemOptions options)
        {
            // A null directory passes a null id, which lists with the same null parent as the root
            // lookup.
            return await this.ListItems(directory?.Id, options);
        }

        /// <summary>
        /// Builds one paged query from the options: the pattern becomes the keyword, page and
        /// capacity come from options.Page, and the parent and trigger region are added. A null
        /// options object throws inside the try and comes back as Failed with the exception
        /// message.
        /// </summary>
        public async Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(EntityId directoryId, ListItemOptions options)
        {
            try
            {
                var query = new ListContentCriteriaEntity
                {
                    CategoryId = options.CategoryId,
                    Keyword = options.Pattern,
                    Page = options.Page.Page,
                    PageCapacity = options.Page.PageCapacity,
                    ParentId = directoryId,
                    TriggerRegion = TriggerRegion
                };
                var result = await this.ContentService.ListAll(this.SpaceId, this.PartitionId, query).ConfigureAwait(false);
                if (result.Result == Result.Succeed)
                {
                    // The cache is set from the unsorted page before conversion, so thumbnail
                    // lookups can find these items without another remote call.
                    this.CachedContents = result.Data.ToList();
                    // Items are sorted by Type, descending, before conversion; Task.WhenAll keeps
                    // that order in the result. TotalCount is passed along for paging.
                    var converted = await Task.WhenAll(result.Data.OrderByDescending(c => c.Type).Select(this.ContentFileSystemConverter.ConvertAsync));
                    return new ResultWrapper<FileSystemItemCollectionEntity>(Result.Succeed, new FileSystemItemCollectionEntity(converted, result.Data.TotalCount), result.Reason);
                }
                else
                {
                    return new ResultWrapper<FileSystemItemCollectionEntity>(Result.Failed, null, result.Reason);
                }
            }
            catch (Exception ex)
            {
                this.Error(ex);
                return new ResultWrapper<FileSystemItemCollectionEntity>(Result.Failed, null, ex.Message);
            }
        }

        /// <summary>
        /// Raised through OnReset after a user change has cleared the cached root.
        /// </summary>
        public event EventHandler Reset;

        /// <summary>
        /// Fetches detail tagged "ViewingDetail" and shows it only when the fetch succeeds, yet
        /// returns true either way; only an exception returns false.
        /// </summary>
        public async Task<ResultWrapper> ViewDetail(EntityId itemId)
        {
            try
            {
                var result = await this.RfaService.GetContentDetail(this.SpaceId, this.PartitionId, itemId, null, "ViewingDetail").ConfigureAwait(false);
                if (result.Result == Result.Succeed)
                {
                    this.ViewService.ShowDetail(result.Data);
                }
                return ResultWrapper.CreateByBoolean(true);
            }
            catch (Exception e)
            {
                this.Error(e);
                return ResultWrapper.CreateByBoolean(false);
            }
        }

        public Task<ResultWrapper> ViewDetail(FileSystemItem item)
        {
            return this.ViewDetail(item.Id);
        }

        #region Copy

        public async Task<ResultWrapper<FileSystemItem>> Copy(FileSystemItem sourceItem, DirectoryItem destinationDirectory, bool overwrite)
        {
            return await this.Copy(sourceItem.Id, destinationDirectory.Id, overwrite).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends a single copy request with the destination as parent and the source id. The
        /// converted data, the success flag and the service's reason are returned together; the
        /// converter runs even when the request failed.
        /// </summary>
        public async Task<ResultWrapper<FileSystemItem>> Copy(EntityId sourceItemId, EntityId destinationDirectoryId, bool overwrite)
        {
            var result = await this.ContentService.Create(this.SpaceId, this.PartitionId, new ContentCreationData(ContentCreationAction.Copy) { ParentContentId = destinationDirectoryId, SourceContentId = sourceItemId }).ConfigureAwait(false);
            bool success = result.Result == Result.Succeed;
            var item = await this.ContentFileSystemConverter.ConvertAsync(result.Data);
            return ResultWrapper<FileSystemItem>.CreateByBoolean(success, item, result.Reason);
        }

        public async Task<ResultWrapper<FileSystemItem[]>> Copy(FileSystemItem[] sourceItems, DirectoryItem destinationDirectory, bool overwrite)
        {
            return await this.Copy(sourceItems.Select(item => item.Id).ToArray(), destinationDirectory.Id, overwrite).ConfigureAwait(false);
        }

        public async Task<ResultWrapper<FileSystemItem[]>> Copy(EntityId[] sourceItemIds, EntityId destinationDirectoryId, bool overwrite)
        {
            // All source ids go to the service in one batch copy request, and the returned
            // contents are converted concurrently in the order returned.
            var result = await this.ContentService.Create(this.SpaceId, this.PartitionId, new ContentsCreationData(ContentsCreationAction.Copy) { ParentContentId = destinationDirectoryId, SourceContentIds = sourceItemIds }).ConfigureAwait(false);
            bool success = result.Result == Result.Succeed;
            var items = await Task.WhenAll(result.Data.Select(this.ContentFileSystemConverter.ConvertAsync));
            return ResultWrapper<FileSystemItem[]>.CreateByBoolean(success, items, result.Reason);
        }

        #endregion Copy

        #region Delete

        public async Task<ResultWrapper> Delete(FileSystemItem[] items)
        {
            return await this.Delete(items.Select(item => item.Id).ToArray()).ConfigureAwait(false);
        }

        public async Task<ResultWrapper> Delete(EntityId[] itemIds)
        {
            // Deletes all ids in one service call and returns the service's result as is.
            return await ContentService.Delete(SpaceId, PartitionId, itemIds).ConfigureAwait(false);
        }

        #endregion Delete

        #region MakeDirectory

        /// <summary>
        /// A null parent passes a null parent id to the creation request.
        /// </summary>
        public async Task<ResultWrapper<DirectoryItem>> MakeDirectory(DirectoryItem parent, string name)
        {
            return await this.MakeDirectory(parent?.Id, name);
        }

        /// <summary>
        /// Creates a folder with the given name under the parent. Unlike Copy, the service's result
        /// code passes through unchanged, and the converted item is cast to DirectoryItem.
        /// </summary>
        public async Task<ResultWrapper<DirectoryItem>> MakeDirectory(EntityId parentId, string name)
        {
            var query = new ContentCreationData(ContentCreationAction.Create)
            {
                Name = name,
                ParentContentId = parentId
            };
            var result = await this.ContentService.Create(this.SpaceId, this.PartitionId, query).ConfigureAwait(false);
            Result resultCode = result.Result;
            var item = await this.ContentFileSystemConverter.ConvertAsync(result.Data);
            return new ResultWrapper<DirectoryItem>(resultCode, (DirectoryItem)item, result.Reason);
        }

        #endregion MakeDirectory

        #region Move

        public async Task<ResultWrapper> Move(FileSystemItem source, DirectoryItem target, bool overwrite)
        {
            return await this.Move(source.Id, target.Id, overwrite);
        }

        /// <summary>
        /// Looks up the current content first, because the alteration is built from the existing
        /// record; only the parent id is changed on the copy. A failed lookup returns false, and
        /// only the alter call's Result decides success, without its reason.
        /// </summary>
        public async Task<ResultWrapper> Move(EntityId sourceId, EntityId targetId, bool overwrite)
        {
            var result = await this.ContentService.LookUp(SpaceId, PartitionId, sourceId).ConfigureAwait(false);
            if (result.Result == Result.Succeed)
            {
                var source = result.Data;
                return ResultWrapper.CreateByBoolean(
                    (await this.ContentService.Alter(SpaceId, PartitionId,
                        new AlterEntity<IContent>(source,
                            // In spite of exact type, only need the difference.
                            new AlterContentEntity(source)
                            {
                                ParentContentId = targetId
                            })).ConfigureAwait(false)).Result == Result.Succeed);
            }
            return ResultWrapper.CreateByBoolean(false);
        }

        public async Task<ResultWrapper> Move(FileSystemItem[] sources, DirectoryItem target, bool overwrite)
        {
            return await this.Move(sources.Select(item => item.Id).ToArray(), target.Id, overwrite).ConfigureAwait(false);
        }

        /// <summary>
        /// Looks up every id concurrently; ids whose lookup fails become null and are filtered out,
        /// so they are skipped. The rest are altered in one request that sets ParentId to the
        /// target, and success follows that request alone.
        /// </summary>
        public async Task<ResultWrapper> Move(EntityId[] sourceIds, EntityId targetId, bool overwrite)
        {
            return ResultWrapper.CreateByBoolean(
                (await this.ContentService.Alter(SpaceId, PartitionId,
                new AlterEntityCollection<IContent>(
                    (await Task.WhenAll(sourceIds.Select(async id =>
                    {
                        var result = await this.ContentService.LookUp(SpaceId, PartitionId, id).ConfigureAwait(false);
                        if (result.Result == Result.Succeed)
                        {
                            return result.Data;
                        }
                        else
                        {
                            return null;
                        }
                    })).ConfigureAwait(false)).Where(c => c != null).ToArray(),
                    AlterableProperty.ParentId, targetId)
                ).ConfigureAwait(false)).Result == Result.Succeed);
        }

        #endregion Move

        #region Rename

        public async Task<ResultWrapper> Rename(FileSystemItem item, string newName)
        {
            return await this.Rename(item.Id, newName);
        }

        /// <summary>
        /// Same lookup-then-alter pattern as Move, with only Name changed; a failed lookup returns
        /// false.
        /// </summary>
        public async Task<ResultWrapper> Rename(EntityId itemId, string newName)
        {
            var result = await this.ContentService.LookUp(SpaceId, PartitionId, itemId).ConfigureAwait(false);
            if (result.Result == Result.Succeed)
            {
                var source = result.Data;
                return ResultWrapper.CreateByBoolean(
                    (await this.ContentService.Alter(SpaceId, PartitionId,
                        new AlterEntity<IContent>(source,
                            // In spite of exact type, only need the difference.
                            new AlterContentEntity(source)
                            {
                                Name = newName
                            })).ConfigureAwait(false)).Result == Result.Succeed);
            }
            return ResultWrapper.CreateByBoolean(false);
        }

        #endregion Rename

        #region Upload

        public void Store(DirectoryItem target, string[] filePaths)
        {
            // A null target does nothing; recursive folder uploads rely on this when no remote
            // folder came back.
            if (null == target)
            {
                return;
            }
            this.Store(target.Id, filePaths);
        }

        /// <summary>
        /// Queues uploads for the supported files only. Example: ["a.rfa", "b.RFA", "c.txt"] passes
        /// the first two; if filtering removes all paths, an empty array is still handed to
        /// NewUploads.
        /// </summary>
        public void Store(EntityId targetId, string[] filePaths)
        {
            if (filePaths.Length == 0)
            {
                return;
            }

            this.UploadService.NewUploads(targetId, filePaths.Where(file => this.SupportedExtensions.Contains(new FileInfo(file).Extension.ToLower())).ToArray());
        }

        public void Store(DirectoryItem target, string folderPath, string pattern)
        {
            if (null == target)
            {
                return;
            }
            this.Store(target.Id, folderPath, pattern);
        }

        /// <summary>
        /// async void, so callers cannot await it or see its errors; exceptions are logged here.
        /// Mirrors a local folder: a remote folder named after it is created only if some file in
        /// it or beneath it matches the pattern, then its top-level matches are queued and each
        /// subfolder is handled the same way.
        /// </summary>
        public async void Store(EntityId targetId, string folderPath, string pattern)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(folderPath))
                {
                    return;
                }
                var localDir = new DirectoryInfo(folderPath);
                // Example with pattern "*.rfa": A holds x.rfa, A/B is empty, A/C holds y.rfa. A is
                // created with x.rfa, C is created under it with y.rfa, and B is never created
                // because nothing beneath it matches.
                if (localDir.EnumerateFiles(pattern, SearchOption.AllDirectories).Any())
                {
                    var remote = await this.MakeDirectory(targetId, localDir.Name).ConfigureAwait(false);
                    if (remote.Result == Result.Succeed)
                    {
                        var directory = remote.Data;
                        // Top-level files still go through the extension filter, so a pattern such
                        // as "*.*" can create folders that receive no uploads.
                        this.Store(directory, localDir.EnumerateFiles(pattern).Select(file => file.FullName).ToArray());
                        // Each subfolder call is async void and not awaited, so sibling subfolders
                        // proceed concurrently and this method can return before they finish.
                        localDir.EnumerateDirectories().Select(dir => dir.FullName).ToList().ForEach(path => this.Store(directory, path, pattern));
                    }
                }
            }
            catch (Exception ex)
            {
                this.Error(ex);
            }
        }

        #endregion Upload

        #region Capability

        /// <summary>
        /// The outer flag of each capability answer is always true; the actual yes or no is in the
        /// data. Copy needs a non-empty item array and a destination whose id gives a value through
        /// AsInt64.
        /// </summary>
        public Task<ResultWrapper<bool>> CanCopyTo(FileSystemItem[] items, DirectoryItem directory)
        {
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, items != null &&
                items.Length != 0 &&
                directory != null &&
                directory.Id.AsInt64().HasValue));
        }

        public Task<ResultWrapper<bool>> CanDelete(FileSystemItem[] items)
        {
            // Deletion needs only a non-empty item array.
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, items != null && items.Length != 0));
        }

        public Task<ResultWrapper<bool>> CanMakeDirectory(DirectoryItem parent, DirectoryItem directory)
        {
            // Only the new directory's id is checked; the parent argument is not consulted.
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, directory != null && directory.Id.AsInt64().HasValue));
        }

        /// <summary>
        /// Same rule as CanCopyTo: a non-empty item array and a destination whose id gives a value
        /// through AsInt64.
        /// </summary>
        public Task<ResultWrapper<bool>> CanMoveTo(FileSystemItem[] items, DirectoryItem directory)
        {
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, items != null &&
                items.Length != 0 &&
                directory != null &&
                directory.Id.AsInt64().HasValue));
        }

        public Task<ResultWrapper<bool>> CanRename(FileSystemItem item)
        {
            // Renaming needs an item whose id gives a value through AsInt64.
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, item != null &&
                item.Id.AsInt64().HasValue));
        }

        public Task<ResultWrapper<bool>> CanUploadTo(DirectoryItem directory)
        {
            // Uploading needs a directory whose id gives a value through AsInt64.
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, directory != null &&
                directory.Id.AsInt64().HasValue));
        }

        public Task<ResultWrapper<bool>> CanViewDetail(FileSystemItem item)
        {
            // Detail viewing is offered for every item, including null.
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, true));
        }

        #endregion Capability

        /// <summary>
        /// Searches the cached page by id first; an exception during that search is logged and
        /// treated as a miss. On a miss, the remote lookup runs, and its failure yields null, which
        /// thumbnail methods turn into failed results.
        /// </summary>
        private async Task<IContent> LookUpContent(EntityId itemId)
        {
            try
            {
                this.Info($"try to lookup content of id '{itemId}' from cache");
                var content = this.CachedContents?.FirstOrDefault(item => item.Id == itemId);
                if (content != null)
                {
                    return content;
                }
            }
            catch (Exception e)
            {
                this.Error(e);
            }

            this.Info($"not found content of id '{itemId}' from cache");
            this.Info($"try to look up content of id '{itemId}' from remote");
            var result = await this.ContentService.LookUp(SpaceId, PartitionId, itemId).ConfigureAwait(false);
            if (result.Result == Result.Succeed)
            {
                return result.Data;
            }
            else
            {
                return null;
            }
        }

        private void OnReset()
        {
            // The null-conditional call makes raising safe when nothing is subscribed; listeners
            // receive empty event arguments.
            this.Reset?.Invoke(this, EventArgs.Empty);
        }
    }
}
