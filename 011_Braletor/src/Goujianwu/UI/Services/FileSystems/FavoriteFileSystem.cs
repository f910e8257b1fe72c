/*
 * Exposes a favorites store of files and directories as a browsable file system, translating every
 * call into lookups on a favorite-content service and turning the returned entities into
 * file-system items through an async converter. Collaborating services are resolved lazily from
 * the container on first use and cached in private fields. Most operations return a result
 * wrapper: exceptions are logged and turned into a failure carrying the exception message instead
 * of being thrown. Only browsing, thumbnails, executing a file, deleting and creating directories
 * are implemented; copy, move, rename, store and detail views throw NotSupportedException. The
 * root directory item is loaded once under a single-holder semaphore and cached, and MakeDirectory
 * reads that cached root, so GetRootDirectory must have succeeded first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using IFileSystem = Braletor.Goujianwu.UI.FileSystem.Interfaces.IFileSystem;
using Braletor.Goujianwu.Core.Entities.Favorite;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.Threading;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Services.FileSystems
{
    /// <summary>
    ///     文件系统：构件库
    /// </summary>
    internal class FavoriteFileSystem : LogObject, IFileSystem, IFileBrowser, IFileSystemAvailability
    {
        /// <summary>
        ///     共享锁
        /// </summary>
        private SemaphoreSlim Semaphore { get; } = new SemaphoreSlim(1, 1);

        // --属性------------------------------------------------------------

        private IApplicationService _applicationService;
        /// <summary>
        /// Cached backing field for ContentApplyService, which applies an executed favorite file
        /// from its physical path.
        /// </summary>
        private IContentApplyService _contentApplyService;
        /// <summary>
        /// Cached backing field for FavoriteContentService, the source of every lookup, listing,
        /// parent walk, delete and directory creation here.
        /// </summary>
        private IFavoriteContentService _favoriteContentService;

        /// <summary>
        /// Cached converter between favorite entities and file-system items, used forward for
        /// listings and parents and backward in CanMakeDirectory.
        /// </summary>
        private IAsyncConverter<FavoriteContentEntity, FileSystemItem> _localContentConverter;
        /// <summary>
        /// Cached backing field for RevitInfoService; it is only read when building the feedback
        /// record after a successful Execute.
        /// </summary>
        private IRevitInfoService _revitInfoService;

        /// <summary>
        ///     缩略图提供器
        /// </summary>
        private IImageSourceProvider<FavoriteContentEntity> _thumbnailProvider;

        /// <summary>
        /// Resolved on the first read and stored with ??, so later reads reuse the same instance;
        /// the lazy properties below all follow this pattern.
        /// </summary>
        public IRevitInfoService RevitInfoService => _revitInfoService ??
                                                     (_revitInfoService = Container.GetService<IRevitInfoService>());

        /// <summary>
        /// Used only to send the feedback record at the end of Execute.
        /// </summary>
        private IApplicationService ApplicationService
            => _applicationService ?? (_applicationService = Container.GetService<IApplicationService>());

        /// <summary>
        /// Resolved on first use; Execute hands it a FileInfo built from the favorite file's
        /// PhysicalPath.
        /// </summary>
        private IContentApplyService ContentApplyService =>
            _contentApplyService ?? (_contentApplyService = Container.GetService<IContentApplyService>());

        /// <summary>
        /// Every public lookup-based method goes through this property, so it is normally the first
        /// service resolved.
        /// </summary>
        private IFavoriteContentService FavoriteContentService => _favoriteContentService ??
                                                                  (_favoriteContentService =
                                                                      Container.GetService
                                                                          <IFavoriteContentService>());

        /// <summary>
        /// Shared by ListItems, GetParent, GetRootDirectory, MakeDirectory and CanMakeDirectory for
        /// all entity-to-item conversions.
        /// </summary>
        private IAsyncConverter<FavoriteContentEntity, FileSystemItem> LocalContentConverter
                                                                                                                                                                                                                                                                           => _localContentConverter ?? (_localContentConverter = Container.GetService<IAsyncConverter<FavoriteContentEntity, FileSystemItem>>());

        /// <summary>
        ///     根目录
        /// </summary>
        private DirectoryItem RootDirectory { get; set; } = null;

        /// <summary>
        /// Supplies both the in-memory image used by GenerateThumbnail and the URI string used by
        /// GenerateThumbnailUri.
        /// </summary>
        private IImageSourceProvider<FavoriteContentEntity> ThumbnailProvider => _thumbnailProvider ??
                                                                                 (_thumbnailProvider =
                                                                                     Container
                                                                                         .GetService
                                                                                         <IImageSourceProvider<
                                                                                             FavoriteContentEntity
                                                                                                         >>());

        /// <summary>
        /// Every item is reported as accessible for every access type, without looking at the item
        /// or the store.
        /// </summary>
        public async Task<ResultWrapper> CanAccess(FileSystemItem item, FileSystemAccess accessType)
                                                                                           => await Task.FromResult(new ResultWrapper(Result.Equal));

        /// <summary>
        /// Same answer as the item overload, built through CreateByBoolean(true) instead of an
        /// explicit Result.Equal.
        /// </summary>
        public Task<ResultWrapper> CanAccess(EntityId itemId, FileSystemAccess accessType)
                                                                                => Task.FromResult(ResultWrapper.CreateByBoolean(true));

        // --接口方法--------------------------------------------------------

        public async Task<ResultWrapper> Execute(EntityId itemId)
        {
            // Looks the id up, refuses anything that is not a FavoriteFileEntity, applies the
            // file, then records feedback; feedback runs in its own try so a failure there is
            // logged but never changes the true result.
            try
            {
                // 读取要执行的条目
                var contentResult = await FavoriteContentService.LookUp(itemId);
                // A failed lookup passes the service's own reason through to the caller.
                if (contentResult.Result != Result.Equal)
                    return ResultWrapper.CreateByBoolean(false, contentResult.Reason);

                // 目录不可执行
                if (!(contentResult.Data is FavoriteFileEntity localFile))
                    return ResultWrapper.CreateByBoolean(false, "Cannot execute a directory");

                // 应用文件
                var appliedData =
                    await ContentApplyService.Apply(new System.IO.FileInfo ( localFile .PhysicalPath ) );

                // 记个反馈
                if (appliedData != null)
                    try
                    {
                        // The feedback headers record the favorite's id and the family and type
                        // names that came back from applying the file.
                        var feedback = new FeedbackEntity
                        {
                            Type = FeedbackType.Function,
                            Module = "私有构件_本地构件:载入构件"
                        }.SetHeader("id", localFile.Id.ToString())
                            .SetHeader("familyName", appliedData.FamilyName)
                            .SetHeader("familyTypeName", appliedData.FamilyTypeName);

                        // The current project is optional context: the feedback is still sent
                        // without Content when this lookup fails or yields no project.
                        var projectResult = await RevitInfoService.GetCurrentProject();
                        // Only a Result.Equal answer is trusted; any other result leaves Content
                        // unset.
                        if (projectResult.Result == Result.Equal)
                        {
                            // A successful result can still carry null data, so it is checked
                            // before its fields are read.
                            var project = projectResult.Data;
                            // Without this check, reading Name or PathName would throw and skip
                            // the feedback call.
                            if (project != null)
                            {
                                // An anonymous object nested as project.projectName and
                                // project.path forms the feedback body.
                                feedback.Content = new
                                {
                                    project = new
                                    {
                                        projectName = project.Name,
                                        path = project.PathName
                                    }
                                };
                            }
                        }

                        // Sent only when Apply returned data; a null return from Apply skips
                        // feedback but Execute still reports success.
                        await ApplicationService.Feedback(feedback);
                    }
                    catch (Exception e)
                    {
                        // Feedback errors are logged and swallowed so the file stays applied and
                        // reported as executed.
                        Error(e);
                    }

                // Success here means the file was applied and did not throw; it does not depend on
                // the feedback outcome.
                return ResultWrapper.CreateByBoolean(true);
            }
            catch (Exception e)
            {
                // Errors from the lookup or from Apply end up here and become a failure carrying
                // the exception message.
                Error(e);
                // The exception message becomes the failure reason rather than propagating to the
                // UI.
                return ResultWrapper.CreateByBoolean(false, e.Message);
            }
        }

        /// <summary>
        /// A FileItem is executed purely by its id, so the id overload does the lookup again.
        /// </summary>
        public async Task<ResultWrapper> Execute(FileItem file) => await Execute(file.Id);

        /// <summary>
        /// Delegates to the id overload; a null item throws before the try block there can catch
        /// it.
        /// </summary>
        public async Task<ResultWrapper> Exists(FileSystemItem item) => await Exists(item.Id);

        /// <summary>
        /// Existence means a successful lookup that also returned non-null data.
        /// </summary>
        public async Task<ResultWrapper> Exists(EntityId itemId)
        {
            // Lookup exceptions count as "does not exist" and are logged.
            try
            {
                // The lookup result is not cached, so each call queries the service.
                var contentResult = await FavoriteContentService.LookUp(itemId);
                // Both conditions are required: for example, Result.Equal with null Data still
                // yields false.
                return ResultWrapper.CreateByBoolean(contentResult.Result == Result.Equal &&
                                                     contentResult.Data != null);
            }
            catch (Exception e)
            {
                // Logged before reporting false, so failures remain visible in the log.
                Error(e);
                // The exception message becomes the reason on the false answer.
                return ResultWrapper.CreateByBoolean(false, e.Message);
            }
        }

        /// <summary>
        /// Thumbnail generation depends only on the item's id.
        /// </summary>
        public async Task<ResultWrapper<ImageSource>> GenerateThumbnail(FileSystemItem item, Size size) =>
            await GenerateThumbnail(item.Id, size);

        /// <summary>
        /// Looks the entity up and asks the thumbnail provider for an image at the requested size.
        /// </summary>
        public async Task<ResultWrapper<ImageSource>> GenerateThumbnail(EntityId itemId, Size size)
        {
            // Lookup or provider exceptions become a failed wrapper with a null image.
            try
            {
                // 读取素材
                var contentResult = await FavoriteContentService.LookUp(itemId);
                // Only a successful lookup reaches the provider; any other result returns the
                // lookup's reason.
                if (contentResult.Result == Result.Equal)
                {
                    // The looked-up entity, which may be a file or a directory, is passed to the
                    // provider as it is.
                    var content = contentResult.Data;
                    // This is a synchronous provider call, unlike the URI variant below.
                    var source = ThumbnailProvider.ProvideImageSource(content, size);

                    // A null image marks the result as failed, but with no reason text.
                    return ResultWrapper<ImageSource>.CreateByBoolean(source != null, source);
                }

                // A failed lookup returns a null image together with the service's reason.
                return ResultWrapper<ImageSource>.CreateByBoolean(false, null, contentResult.Reason);
            }
            catch (Exception e)
            {
                // Logs the exception before turning it into a failed result.
                Error(e);
                // The exception message is the reason; the image is null.
                return ResultWrapper<ImageSource>.CreateByBoolean(false, null, e.Message);
            }
        }

        /// <summary>
        /// Returns null rather than a failure object, since the result is a plain string.
        /// </summary>
        public async Task<string> GenerateThumbnailUri(FileSystemItem item, Size size)
        {
            // A null item gives null directly, without reaching the service.
            if (item == null)
                return null;

            // The id overload does the lookup and provider call.
            return await GenerateThumbnailUri(item.Id, size);
        }

        /// <summary>
        /// Any failure path (failed lookup, blank URI or exception) produces null, so callers only
        /// need a null check.
        /// </summary>
        public async Task<string> GenerateThumbnailUri(EntityId itemId, Size size)
        {
            // Exceptions are logged and mapped to null at the end.
            try
            {
                // 读取素材

                var contentResult = await FavoriteContentService.LookUp(itemId);
                // Other lookup results fall through to the null return.
                if (contentResult.Result == Result.Equal)
                {
                    // The entity goes to the provider unchanged.
                    var content = contentResult.Data;
                    // Asynchronous URI provider; it may return null, empty or whitespace.
                    var uri = await ThumbnailProvider.ProvideImageUriAsync(content, size);

                    // A whitespace-only URI such as "  " is treated the same as no URI.
                    if (!string.IsNullOrWhiteSpace(uri))
                        return uri;
                }

                // Reached on a failed lookup or when the provider gave no usable URI.
                return null;
            }
            catch (Exception e)
            {
                // Logged so that a null URI caused by an error can be traced.
                Error(e);
                // Errors surface to callers only as a null URI.
                return null;
            }
        }

        /// <summary>
        /// The null-conditional passes a null id through for a null item rather than throwing here.
        /// </summary>
        public async Task<ResultWrapper<DirectoryItem[]>> GetParent(FileSystemItem item, bool recursive) =>
            await GetParent(item?.Id, recursive);

        /// <summary>
        /// Finds the item, asks the service for its parent directories (all ancestors when
        /// recursive is true), then converts each parent into a DirectoryItem.
        /// </summary>
        public async Task<ResultWrapper<DirectoryItem[]>> GetParent(EntityId itemId, bool recursive)
        {
            // Lookup, parent walk and conversion failures all end in the catch below.
            try
            {
                // 读取指定条目
                var contentResult = await FavoriteContentService.LookUp(itemId);
                // The parent walk starts from the looked-up entity, not from the raw id.
                if (contentResult.Result == Result.Equal)
                {
                    // 读取父目录
                    var parentResult = await FavoriteContentService.GetParents(contentResult.Data, recursive);
                    // Only a successful parent walk is converted; otherwise the method falls
                    // through to the failure return.
                    if (parentResult.Result == Result.Equal)
                    {
                        // 转换父目录对象
                        var parents = new List<FavoriteDirectoryEntity>(parentResult.Data);

                        // Parents are converted concurrently, and Task.WhenAll keeps the output in
                        // the same order as the list.
                        var items =
                            await Task.WhenAll(
                                parents.Select(directory => LocalContentConverter.ConvertAsync(directory)));

                        // Every converted item is cast to DirectoryItem, so a converter output of
                        // another type would throw and be caught.
                        return ResultWrapper<DirectoryItem[]>.CreateByBoolean(true,
                               items.Cast<DirectoryItem>().ToArray());
                    }
                }

                // The reason attached here is taken from the item lookup.
                return ResultWrapper<DirectoryItem[]>.CreateByBoolean(false, null, contentResult.Reason);
            }
            catch (Exception e)
            {
                // Logs and returns failure with the exception message.
                Error(e);
                // The failure carries a null array.
                return ResultWrapper<DirectoryItem[]>.CreateByBoolean(false, null, e.Message);
            }
        }

        /// <summary>
        /// Returns the cached root once it is set; otherwise fetches the root id, looks it up and
        /// converts it, storing the result for later calls.
        /// </summary>
        public async Task<ResultWrapper<DirectoryItem>> GetRootDirectory()
        {
            // Exceptions during the first load are logged, and nothing is cached, so the next call
            // tries again.
            try
            {
                // 如果已有目录对象就返回之
                if (RootDirectory != null)
                    return ResultWrapper<DirectoryItem>.CreateByBoolean(RootDirectory != null, RootDirectory);

                // Double-checked loading: the check before the lock skips locking once cached, and
                // the check inside stops two concurrent first callers from both loading the root.
                using (await Semaphore.LockAsync())
                {
                    // 再判断对象是否存在 ( 可能会有并发读取的问题 )
                    if (RootDirectory == null)
                    {
                        // 读取根节点目录 ID
                        var rootResult = await FavoriteContentService.GetRootId();
                        // A failed root-id query leaves RootDirectory null and reports failure
                        // below.
                        if (rootResult.Result == Result.Equal)
                        {
                            // 读取根目录对象
                            var contentResult = await FavoriteContentService.LookUp(rootResult.Data);
                            // Only a found root entity is converted.
                            if (contentResult.Result == Result.Equal)
                            {
                                // 进行对象转换
                                var item = await LocalContentConverter.ConvertAsync(contentResult.Data);
                                // The "as" cast yields null when the converter returns something
                                // other than a DirectoryItem, which leaves the cache empty and the
                                // call failed.
                                RootDirectory = item as DirectoryItem;
                            }
                        }
                    }

                    // 返回符合要求的目录对象
                    return ResultWrapper<DirectoryItem>.CreateByBoolean(RootDirectory != null, RootDirectory);
                }
            }
            catch (Exception e)
            {
                // Logs the error; the cache stays as it was.
                Error(e);
                // The exception message is the reason, with a null directory.
                return ResultWrapper<DirectoryItem>.CreateByBoolean(false, null, e.Message);
            }
        }

        /// <summary>
        /// A null directory passes a null id on to the id overload.
        /// </summary>
        public async Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(DirectoryItem directory,
                                                                                   ListItemOptions options) =>
                                             await ListItems(directory?.Id, options);

        /// <summary>
        /// Lists one page of a directory's contents filtered by the options' pattern, converts the
        /// entries and wraps them together with the service's total count.
        /// </summary>
        public async Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(EntityId directoryId,
                                                                                   ListItemOptions options)
        {
            // Exceptions, including a null options, are logged and returned as a failed wrapper.
            try
            {
                // 读取根节点目录 ID
                var rootResult = await FavoriteContentService.GetRootId();
                // The root id is fetched on each call and is not taken from the RootDirectory
                // cache.
                if (rootResult.Result == Result.Equal)
                {
                    // The root id is compared with the requested directory id when building the
                    // query's Parent value.
                    var rootId = rootResult.Data;

                    // 读取指定的目录
                    var contentResult = await FavoriteContentService.GetContents(
                        new ListFavoriteContentCriteriaEntity
                        {
                            Parent = rootId.Equals(directoryId)
                                ? rootId
                                : directoryId, // 指定了根节点的 ID 的话，则视为省略该参数，改成使用根节点条目 ID
                            Keyword = options.Pattern,
                            Count = options.Page.PageCapacity,
                            Offset = (options.Page.Page - 1) * options.Page.PageCapacity
                        });
                    // A failed content query returns the service's reason with no collection.
                    if (contentResult.Result != Result.Equal)
                        return ResultWrapper<FileSystemItemCollectionEntity>.CreateByBoolean(false, null,
                                   contentResult.Reason);

                    // 转换目录内条目列表
                    var items = await Task.WhenAll(contentResult.Data.Select(e => LocalContentConverter.ConvertAsync(e)));
                    // TotalCount comes from the service result, so it can exceed the number of
                    // items on this page.
                    var collection = new FileSystemItemCollectionEntity(items, contentResult.Data.TotalCount);

                    // The service's reason is passed through even on success.
                    return new ResultWrapper<FileSystemItemCollectionEntity>(Result.Equal, collection,
                               contentResult.Reason);
                }

                // Reached only when the root id could not be read.
                return ResultWrapper<FileSystemItemCollectionEntity>.CreateByBoolean(false, null,
                           rootResult.Reason);
            }
            catch (Exception e)
            {
                // Logs the exception.
                Error(e);
                // The failure carries the exception message and a null collection.
                return ResultWrapper<FileSystemItemCollectionEntity>.CreateByBoolean(false, null,
                           e.Message);
            }
        }

        /// <summary>
        ///     重置请求
        /// </summary>
        public event EventHandler Reset;

        /// <summary>
        /// Detail views are not offered here; CanViewDetail throws as well.
        /// </summary>
        public Task<ResultWrapper> ViewDetail(EntityId itemId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The item overload is unsupported in the same way.
        /// </summary>
        public Task<ResultWrapper>
            ViewDetail(FileSystemItem item)
                                                                                    => throw new NotSupportedException();

        /// <summary>
        /// Copying is unsupported in all four overloads below, and CanCopyTo throws too.
        /// </summary>
        public Task<ResultWrapper<FileSystemItem>> Copy(FileSystemItem sourceItem,
                                                        DirectoryItem destinationDirectory, bool overwrite)
                                                        => throw new NotSupportedException();

        /// <summary>
        /// Id-based single copy, also unsupported.
        /// </summary>
        public Task<ResultWrapper<FileSystemItem>> Copy(EntityId sourceItemId,
                                                        EntityId destinationDirectoryId, bool overwrite)
                                                        => throw new NotSupportedException();

        /// <summary>
        /// Batch copy by items, also unsupported.
        /// </summary>
        public Task<ResultWrapper<FileSystemItem[]>> Copy(FileSystemItem[] sourceItems,
                                                          DirectoryItem destinationDirectory, bool overwrite)
                                                          => throw new NotSupportedException();

        /// <summary>
        /// Batch copy by ids, also unsupported.
        /// </summary>
        public Task<ResultWrapper<FileSystemItem[]>> Copy(EntityId[] sourceItemIds,
                                                          EntityId destinationDirectoryId, bool overwrite)
                                                          => throw new NotSupportedException();

        /// <summary>
        /// Maps the items to ids; a null array or element throws here, outside the id overload's
        /// try block.
        /// </summary>
        public async Task<ResultWrapper> Delete(FileSystemItem[] items) =>
            await Delete(items.Select(e => e.Id)
                              .ToArray());

        /// <summary>
        /// Looks up all ids concurrently and deletes only when every lookup succeeded, so one
        /// missing item leaves the whole batch untouched.
        /// </summary>
        public async Task<ResultWrapper> Delete(EntityId[] itemIds)
        {
            // Exceptions from lookups or deletes are logged and returned as failure.
            try
            {
                // 查询供删除的文件
                var contentResults =
                    (await Task.WhenAll(itemIds.Select(id => FavoriteContentService.LookUp(id))))
                    .ToList();

                // 只有当全部查询结果正常的情况下才进行删除操作
                if (contentResults.All(result => result.Result == Result.Equal))
                {
                    // Deletes run concurrently, one per looked-up entity.
                    var deleteResults =
                        await Task.WhenAll(contentResults.Select(result =>
                                                                     FavoriteContentService.DeleteContent(result.Data)));

                    // The batch counts as deleted only if every delete returned Result.Equal; for
                    // an empty id array, All on nothing is true, so the result is success.
                    var isDeleteSucceeded =
                        deleteResults.All(result =>
                                              result.Result == Result.Equal);
                    // Built whether or not anything failed, and only results marked Result.Error
                    // add lines, so a success still carries the prefix text as its reason.
                    var reason =
                        "Fail to delete some of the items : " + string.Join(Environment.NewLine,
                                                                            deleteResults.Where(result => result.Result == Result.Error)
                                                                                         .Select(result => result.Reason));

                    // The success flag and reason go back together.
                    return ResultWrapper.CreateByBoolean(isDeleteSucceeded, reason);
                }
                else
                {
                    // Collects the reasons of lookups marked Result.Error, joined by newlines,
                    // after a fixed prefix.
                    var reason = "Fail to find some of the items : " + string.Join(Environment.NewLine,
                                                                                   contentResults.Where(
                                                                                                     result =>
                                                                                                         result.Result == Result.Error)
                                                                                                 .Select(result =>
                                                                                                             result.Reason));
                    // Nothing was deleted on this path.
                    return ResultWrapper.CreateByBoolean(false, reason);
                }
            }
            catch (Exception e)
            {
                // Logs the exception.
                Error(e);
                // The exception message becomes the reason.
                return ResultWrapper.CreateByBoolean(false, e.Message);
            }
        }

        /// <summary>
        /// A null parent passes a null id, which fails on .Value in the id overload and is caught
        /// there.
        /// </summary>
        public async Task<ResultWrapper<DirectoryItem>> MakeDirectory(DirectoryItem parent, string name)
                                                          => await MakeDirectory(parent?.Id, name);

        /// <summary>
        /// Asks the service to create a named directory under the given parent, passing the cached
        /// root as context, then converts the created entity to a DirectoryItem.
        /// </summary>
        public async Task<ResultWrapper<DirectoryItem>> MakeDirectory(EntityId parentId, string name)
        {
            // Any exception is reported as a Result.Error wrapper rather than thrown.
            try
            {
                // Reads RootDirectory, so GetRootDirectory must have cached the root first;
                // otherwise the null access is caught below and the call fails.
                var result = await FavoriteContentService.CreateDirectory(
                                 new FavoriteDirectoryEntity(RootDirectory.Id.ToString(), false),
                                 new FavoriteDirectoryEntity(parentId.Value.ToString(), false) { Name = name });

                // Only a created entity is converted; other results are passed back as they are.
                if (result.Result == Result.Equal)
                {
                    // The converter's output is cast directly below, so a non-directory item would
                    // throw and be caught.
                    var fileSystemItem = await LocalContentConverter.ConvertAsync(result.Data);

                    // Keeps the service's result code and reason next to the converted directory.
                    return new ResultWrapper<DirectoryItem>(result.Result, (DirectoryItem)fileSystemItem,
                                                            result.Reason);
                }

                // The service's non-success result code is passed through with a null directory.
                return new ResultWrapper<DirectoryItem>(result.Result, null, result.Reason);
            }
            catch (Exception e)
            {
                // Logs the exception before returning Result.Error.
                Error(e);
                // Result.Error is set explicitly here, unlike the CreateByBoolean failures
                // elsewhere.
                return new ResultWrapper<DirectoryItem>(Result.Error, null, e.Message);
            }
        }

        /// <summary>
        /// Moving is unsupported in all overloads; CanMoveTo answers false.
        /// </summary>
        public Task<ResultWrapper> Move(FileSystemItem source, DirectoryItem target,
                                        bool overwrite)
                                        => throw new NotSupportedException();

        /// <summary>
        /// Id-based single move, also unsupported.
        /// </summary>
        public Task<ResultWrapper> Move(EntityId sourceId, EntityId targetId, bool overwrite)
                                                                                         => throw new NotSupportedException();

        /// <summary>
        /// Batch move by items, also unsupported.
        /// </summary>
        public Task<ResultWrapper> Move(FileSystemItem[] sources, DirectoryItem target,
                                        bool overwrite)
                                        => throw new NotSupportedException();

        /// <summary>
        /// Batch move by ids, also unsupported.
        /// </summary>
        public Task<ResultWrapper> Move(EntityId[] sourceIds, EntityId targetId, bool overwrite)
                => throw new NotSupportedException();

        /// <summary>
        /// Renaming is unsupported; CanRename answers false.
        /// </summary>
        public Task<ResultWrapper> Rename(FileSystemItem item, string newName)
                                                                   => throw new NotSupportedException();

        /// <summary>
        /// Id overload, also unsupported.
        /// </summary>
        public Task<ResultWrapper> Rename(EntityId itemId, string newName)
                                                                  => throw new NotSupportedException();

        /// <summary>
        /// Storing external files is unsupported in all four overloads, and CanUploadTo answers
        /// false.
        /// </summary>
        public void Store(DirectoryItem target, string[] filePaths)
                                                                                          => throw new NotSupportedException();

        /// <summary>
        /// Id overload of storing paths, also unsupported.
        /// </summary>
        public void Store(EntityId targetId, string[] filePaths)
                => throw new NotSupportedException();

        /// <summary>
        /// Storing a folder filtered by a pattern, also unsupported.
        /// </summary>
        public void Store(DirectoryItem target, string folderPath, string pattern)
                                                                                                                  => throw new NotSupportedException();

        /// <summary>
        /// Id overload of folder storing, also unsupported.
        /// </summary>
        public void Store(EntityId targetId, string folderPath, string pattern)
                                                                                        => throw new NotSupportedException();

        /// <summary>
        /// Throws rather than answering false, unlike the other capability checks.
        /// </summary>
        public Task<ResultWrapper<bool>> CanCopyTo(FileSystemItem[] items, DirectoryItem directory)
                                                                                   => throw new NotSupportedException();


        /// <summary>
        /// Deletion is always allowed; the items are not inspected, and Delete does the real
        /// checks.
        /// </summary>
        public async Task<ResultWrapper<bool>> CanDelete(FileSystemItem[] items) =>
            await Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, true));

        /// <summary>
        /// Converts both UI items back to favorite directory entities and lets the service decide.
        /// </summary>
        public async Task<ResultWrapper<bool>> CanMakeDirectory(DirectoryItem parent, DirectoryItem directory)
        {
            // A failed conversion or cast lands in the catch and answers false.
            try
            {
                // Both casts require the converter to return FavoriteDirectoryEntity; a file
                // entity would throw InvalidCastException.
                return await FavoriteContentService.CanCreateDirectory(
                    (FavoriteDirectoryEntity)await LocalContentConverter.ConvertBackAsync(parent),
                    (FavoriteDirectoryEntity)await LocalContentConverter.ConvertBackAsync(directory));
            }
            catch (Exception e)
            {
                // Logs the exception.
                Error(e);
                // Reported as a failed check whose value is false.
                return ResultWrapper<bool>.CreateByBoolean(false, false, e.Message);
            }
        }

        /// <summary>
        /// A successful answer whose value is false: moving is reported as not allowed, and Move
        /// throws regardless.
        /// </summary>
        public Task<ResultWrapper<bool>> CanMoveTo(FileSystemItem[] items,
                                                   DirectoryItem directory)
                => Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, false));

        /// <summary>
        /// Same pattern: the query succeeds and says renaming is not allowed.
        /// </summary>
        public Task<ResultWrapper<bool>> CanRename(FileSystemItem item)
                    => Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, false));

        /// <summary>
        /// Same pattern: uploading into any directory is reported as not allowed.
        /// </summary>
        public Task<ResultWrapper<bool>> CanUploadTo(DirectoryItem directory) =>
                                                 Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, false));

        /// <summary>
        /// Throws like ViewDetail, instead of answering false.
        /// </summary>
        public Task<ResultWrapper<bool>> CanViewDetail(FileSystemItem item)
                                                                  => throw new NotSupportedException();

        // --事件机构--------------------------------------------------------

        private void OnReset()
        {
            // The null-conditional call raises Reset only when there are subscribers, with empty
            // event args.
            Reset?.Invoke(this, EventArgs.Empty);
        }
    }
}
