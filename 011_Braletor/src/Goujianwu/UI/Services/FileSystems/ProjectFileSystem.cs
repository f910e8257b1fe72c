/*
 * Exposes the contents of a single project as a flat, mostly read-only file system for a file
 * browser: it lists items, makes thumbnails and "executes" (applies) an item. Every service it
 * needs is resolved lazily from Container the first time it is read, then cached in a private
 * field for the life of the instance. Listing runs ProjectContentService.GetContents through
 * ContentConverter, and the root directory is built from the project entity itself. Both public
 * Execute overloads reach the private Execute, which applies the content and then sends a feedback
 * record. Copy, move, delete, rename, make-directory and view-detail return fixed failure results,
 * and their availability checks report "not available".
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Entities.Recent;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using IFileSystem = Braletor.Goujianwu.UI.FileSystem.Interfaces.IFileSystem;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Properties;

namespace Braletor.Goujianwu.UI.Services.FileSystems
{
    /// <summary>
    /// 项目文件系统对象
    /// </summary>
    internal class ProjectFileSystem : LogObject, IFileSystem, IFileBrowser, IFileSystemAvailability
    {
        /// <summary>
        /// 应用服务
        /// </summary>
        private IApplicationService _applicationService;

        /// <summary>
        /// 构件应用服务
        /// </summary>
        private IContentApplyService _contentApplyService;

        /// <summary>
        /// 项目内容转换器
        /// </summary>
        private IConverter<ProjectContentEntity, FileSystemItem> _converter;

        /// <summary>
        /// 项目内容服务
        /// </summary>
        private IProjectContentService _projectContentService;

        /// <summary>
        /// 项目转换器
        /// </summary>
        private IAsyncConverter<ProjectEntity, FileSystemItem> _projectConverter;

        /// <summary>
        /// revit信息的服务
        /// </summary>
        private IRevitInfoService _revitInfoService;

        /// <summary>
        /// 项目内容缩略图提供器
        /// </summary>
        private IImageSourceProvider<ProjectContentEntity> _thumbnailProvider;

        /// <summary>
        /// 构造<see cref="ProjectFileSystem"/>
        /// </summary>
        public ProjectFileSystem(ProjectEntity project, IFileSystemFiltrationCriteriaEditor<ListProjectContentCriteriaEntity> filtrationEditor = null)
        {
            // Every content lookup, listing and root conversion reads this project, so a null
            // project fails at those calls rather than here.
            Project = project;
            // Optional; when it is null, ListItems filters by the keyword from the options alone.
            FiltrationEditor = filtrationEditor;
        }

        /// <summary>
        /// 获取过滤条件编辑器
        /// </summary>
        public IFileSystemFiltrationCriteriaEditor<ListProjectContentCriteriaEntity> FiltrationEditor { get; }

        /// <summary>
        /// 关联项目
        /// </summary>
        public ProjectEntity Project { get; }

        /// <summary>
        /// Public, unlike the other service accessors. The same lazy pattern is used by all of
        /// them: resolve from Container on first read and cache in the backing field.
        /// </summary>
        public IRevitInfoService RevitInfoService
        { 
            // Because of ??, a null result from Container is not cached, so each later read tries
            // to resolve the service again.
            get { return _revitInfoService ?? (_revitInfoService = Container.GetService<IRevitInfoService>()); }
        }

        /// <summary>
        /// Fallback thumbnail for GenerateThumbnail, decoded once per instance at 96 by 96 whatever
        /// size the caller asks for.
        /// </summary>
        private ImageSource DefaultImageSource { get; } = Resources.default_thumbnail.AsImageSource(96, 96);

        /// <summary>
        /// 构件服务
        /// </summary>
        private IApplicationService ApplicationService
        {
            // Used only to send the feedback record after an item has been applied.
            get { return _applicationService ?? (_applicationService = Container.GetService<IApplicationService>()); }
        }

        /// <summary>
        /// 获取构件应用服务
        /// </summary>
        private IContentApplyService ContentApplyService
        {
            // Does the actual apply in the private Execute; a non-null result from Apply counts as
            // success.
            get { return _contentApplyService ?? (_contentApplyService = Container.GetService<IContentApplyService>()); }
        }

        /// <summary>
        /// 获取项目内容转换器
        /// </summary>
        private IConverter<ProjectContentEntity, FileSystemItem> ContentConverter
        {
            // Used both ways: Convert builds listing items, ConvertBack rebuilds content from a
            // FileItem in Execute(FileItem).
            get { return _converter ?? (_converter = Container.GetService<IConverter<ProjectContentEntity, FileSystemItem>>()); }
        }

        /// <summary>
        /// 获取项目内容服务
        /// </summary>
        private IProjectContentService ProjectContentService
        {
            // Every query goes through this service scoped by Project.Id, together with an item id
            // or listing criteria.
            get { return _projectContentService ?? (_projectContentService = Container.GetService<IProjectContentService>()); }
        }

        /// <summary>
        /// 获取项目转换器
        /// </summary>
        private IAsyncConverter<ProjectEntity, FileSystemItem> ProjectConverter
        {
            // Used only by GetRootDirectory to turn the project into the root directory item.
            get { return _projectConverter ?? (_projectConverter = Container.GetService<IAsyncConverter<ProjectEntity, FileSystemItem>>()); }
        }

        /// <summary>
        /// 获取缩略图提供器
        /// </summary>
        private IImageSourceProvider<ProjectContentEntity> ThumbnailProvider
        {
            // Gives an ImageSource synchronously for GenerateThumbnail and a URI asynchronously
            // for GenerateThumbnailUri.
            get { return _thumbnailProvider ?? (_thumbnailProvider = Container.GetService<IImageSourceProvider<ProjectContentEntity>>()); }
        }

        #region IFileSystemAccessibility实现

        /// <summary>
        /// 判断当前用户是否有权限访问文件系统条目
        /// </summary>
        /// <param name="item">被访问文件系统条目</param>
        /// <param name="accessType">访问类型</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper> CanAccess(FileSystemItem item, FileSystemAccess accessType)
        {
            // Reads item.Id before any task is created, so a null item throws here instead of
            // returning a faulted task.
            return CanAccess(item.Id, accessType);
        }

        /// <summary>
        /// 判断当前用户是否有权限访问文件系统条目
        /// </summary>
        /// <param name="itemId">被访问文件系统条目ID</param>
        /// <param name="accessType">访问类型</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper> CanAccess(EntityId itemId, FileSystemAccess accessType)
        {
            // Grants every item and every access type, without looking at the id or the access
            // type.
            return Task.FromResult(ResultWrapper.CreateByBoolean(true));
        }

        /// <summary>
        /// 可执行对象
        /// </summary>
        /// <param name="itemId">文件ID</param>
        /// <returns>异步操作 返回执行结果</returns>
        public async Task<ResultWrapper> Execute(EntityId itemId)
        {
            // Exceptions from the lookup or the inner execution are logged and turned into a false
            // result instead of reaching the caller.
            try
            {
                // The content is fetched again from the service by project and item id, not taken
                // from an earlier listing.
                var content = await ProjectContentService.GetContent(Project.Id, itemId);

                // The private Execute catches its own exceptions, so this method's catch mostly
                // covers failures of GetContent.
                return await Execute(content);
            }
            catch (Exception ex)
            {
                Error(ex);
            }

            // Reached only after an exception has been logged.
            return ResultWrapper.CreateByBoolean(false);
        }

        /// <summary>
        /// 文件执行
        /// </summary>
        /// <param name="file">执行文件</param>
        /// <returns>异步操作 返回执行结果</returns>
        public Task<ResultWrapper> Execute(FileItem file)
        {
            // This method is not async, so the catch only sees exceptions thrown while converting
            // or starting the call; failures inside the returned task are handled by the private
            // Execute.
            try
            {
                // Rebuilds the content entity from the FileItem without a service round trip, so
                // the result depends on what the converter can recover from the item.
                var content = ContentConverter.ConvertBack(file);

                // The inner task is returned directly, without an await.
                return Execute(content);
            }
            catch (Exception ex)
            {
                Error(ex);
            }

            // Wrapped in a completed task because the method is not async.
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        /// <summary>
        /// 判断是否存在
        /// </summary>
        /// <param name="item">文件系统条目</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper> Exists(FileSystemItem item)
        {
            // Forwards by id; a null item throws before any task exists.
            return Exists(item.Id);
        }

        /// <summary>
        /// 判断是否存在
        /// </summary>
        /// <param name="itemId">文件系统条目ID</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper> Exists(EntityId itemId)
        {
            // Reports that every id exists, without a lookup.
            return Task.FromResult(ResultWrapper.CreateByBoolean(true));
        }

        /// <summary>
        /// 生成缩略图
        /// </summary>
        /// <param name="item">文件系统条目</param>
        /// <param name="size">缩略图尺寸</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper<ImageSource>> GenerateThumbnail(FileSystemItem item, Size size)
        {
            // Forwards by id, like the other FileSystemItem overloads.
            return GenerateThumbnail(item.Id, size);
        }

        /// <summary>
        /// 生成缩略图
        /// </summary>
        /// <param name="itemId">文件系统条目ID</param>
        /// <param name="size">缩略图尺寸</param>
        /// <returns>异步操作 返回操作结果</returns>
        public async Task<ResultWrapper<ImageSource>> GenerateThumbnail(EntityId itemId, Size size)
        {
            try
            {
                // Looks the content up on every call; this class caches no thumbnails.
                var content =  await ProjectContentService.GetContent(Project.Id, itemId);

                if (content != null)
                {
                    // The provider gets a null third argument. A null image is replaced by
                    // DefaultImageSource, so when content is found the success flag is true unless
                    // the default is also null. Example: the provider returns null for a 200x200
                    // request, and the call succeeds with the 96x96 default.
                    var ret = ThumbnailProvider.ProvideImageSource(content, size, null) ?? DefaultImageSource;

                    return ResultWrapper.CreateByBoolean(ret != null, ret);
                }

                // Missing content fails with no image, unlike a missing image, which falls back to
                // the default.
                return ResultWrapper.CreateByBoolean<ImageSource>(false, null);
            }
            catch (Exception e)
            {
                // Errors from the lookup or the provider are logged and reported as failure with
                // no image.
                Error(e);

                return ResultWrapper.CreateByBoolean<ImageSource>(false, null);
            }
        }

        /// <summary>
        /// 生成缩略图
        /// </summary>
        /// <param name="item">文件系统条目</param>
        /// <param name="size">缩略图尺寸</param>
        /// <returns>异步操作 返回缩略图文件</returns>
        public async Task<string> GenerateThumbnailUri(FileSystemItem item, Size size)
        {
            // Unlike GenerateThumbnail(FileSystemItem, Size), a null item gives null here instead
            // of throwing.
            if (item == null)
            {
                return null;
            }

            return await GenerateThumbnailUri(item.Id, size);
        }

        /// <summary>
        /// 生成缩略图
        /// </summary>
        /// <param name="itemId">文件系统条目ID</param>
        /// <param name="size">缩略图尺寸</param>
        /// <returns>异步操作 返回缩略图文件</returns>
        public async Task<string> GenerateThumbnailUri(EntityId itemId, Size size)
        {
            try
            {
                var content = await ProjectContentService.GetContent(Project.Id, itemId);

                if (content != null)
                {
                    // The URI path has no default fallback, unlike the ImageSource path.
                    var value = await ThumbnailProvider.ProvideImageUriAsync(content, size, null);

                    // A blank or whitespace-only URI is treated as no thumbnail.
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        return value;
                    }

                }

                // Null stands for missing content, a blank URI and (in the catch) an error alike,
                // so callers cannot tell these apart.
                return null;
            }
            catch (Exception e)
            {
                // Logged, then reported as null like the other no-thumbnail cases.
                Error(e);

                return null;
            }
        }
        #endregion

        #region IFileBrowser实现

        /// <summary>
        /// 获取上级目录
        /// </summary>
        /// <param name="item">文件系统条目</param>
        /// <param name="recursive">是否回溯</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper<DirectoryItem[]>> GetParent(FileSystemItem item, bool recursive)
        {
            // Reports success with a null parent array for any item and either value of recursive,
            // so no item has parents above it.
            return Task.FromResult(ResultWrapper<DirectoryItem[]>.CreateByBoolean(true, null));
        }

        /// <summary>
        /// 获取上级目录
        /// </summary>
        /// <param name="itemId">文件系统条目ID</param>
        /// <param name="recursive">是否回溯</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper<DirectoryItem[]>> GetParent(EntityId itemId, bool recursive)
        {
            // Same fixed answer as the FileSystemItem overload; the id is not looked up.
            return Task.FromResult(ResultWrapper<DirectoryItem[]>.CreateByBoolean(true, null));
        }

        /// <summary>
        /// 获取根目录
        /// </summary>
        /// <returns>异步操作 返回操作结果</returns>
        public async Task<ResultWrapper<DirectoryItem>> GetRootDirectory()
        {
            // The root directory is the project itself, converted asynchronously; any exception
            // from the converter propagates because this method has no try.
            var item = await ProjectConverter.ConvertAsync(Project);

            // Because of the as cast, a converted item that is not a DirectoryItem gives null data
            // while the flag still says success.
            return ResultWrapper<DirectoryItem>.CreateByBoolean(true, item as DirectoryItem);
        }

        /// <summary>
        /// 获取项目下的构件
        /// </summary>
        /// <param name="directory">目录条目</param>
        /// <param name="options">获取选项</param>
        /// <returns>异步操作 返回构件文件系统条目结果</returns>
        public Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(DirectoryItem directory,
            ListItemOptions options)
        {
            // Forwards by id; a null directory throws before any task exists.
            return ListItems(directory.Id, options);
        }

        /// <summary>
        /// 获取项目下的构件
        /// </summary>
        /// <param name="directoryId">目录条目ID</param>
        /// <param name="options">获取选项</param>
        /// <returns>异步操作 返回构件文件系统条目结果</returns>
        public async Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(EntityId directoryId, ListItemOptions options)
        {
            // Only options.Pattern goes into the criteria, and directoryId is never read, so every
            // call lists the whole project whatever directory is asked for.
            var criteria = new ListProjectContentCriteriaEntity
            {
                Keyword = options.Pattern
            };

            // The editor gets the criteria after Keyword is set, so anything it writes into the
            // object takes effect, including a different keyword.
            FiltrationEditor?.SetCriteria(criteria);

            // No try here, so a service failure reaches the caller as a faulted task.
            var items = await ProjectContentService.GetContents(Project.Id, criteria);

            if (items != null)
            {
                // Items are converted in the order the service returns them. The total passed next
                // is the number of converted items, so there is no paging: 25 contents give a
                // collection of 25 with a total of 25.
                var listItems = items.Select(ContentConverter.Convert).ToList();

                return ResultWrapper<FileSystemItemCollectionEntity>.CreateByBoolean(true, new FileSystemItemCollectionEntity(listItems, listItems.Count));
            }

            // A null result from the service means failure; an empty collection still succeeds
            // with zero items.
            return ResultWrapper<FileSystemItemCollectionEntity>.CreateByBoolean(false, null);
        }

        /// <summary>
        /// Raised only through OnReset.
        /// </summary>
        public event EventHandler Reset;

        #endregion

        #region IItemViewer实现

        /// <summary>
        /// 查看文件系统条目
        /// </summary>
        /// <param name="itemId">文件系统条目ID</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper> ViewDetail(EntityId itemId)
        {
            // Viewing details always fails; CanViewDetail reports the same.
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        /// <summary>
        /// 查看文件系统条目
        /// </summary>
        /// <param name="item">文件系统条目</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper> ViewDetail(FileSystemItem item)
        {
            // Same fixed failure as the id overload.
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        #endregion

        #region IItemOrganizer实现

        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="sourceItem">源文件系统条目</param>
        /// <param name="destinationDirectory">目标文件系统目录条目</param>
        /// <param name="overwrite">是否重写</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper<FileSystemItem>> Copy(FileSystemItem sourceItem, DirectoryItem destinationDirectory,
            bool overwrite)
        {
            // Each Copy overload returns failure with null data, whatever the arguments.
            return Task.FromResult(ResultWrapper<FileSystemItem>.CreateByBoolean(false, null));
        }

        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="sourceItemId">源文件系统条目ID</param>
        /// <param name="destinationDirectoryId">目标文件系统目录条目ID</param>
        /// <param name="overwrite">是否重写</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper<FileSystemItem>> Copy(EntityId sourceItemId, EntityId destinationDirectoryId,
            bool overwrite)
        {
            // Same fixed failure, without resolving the ids.
            return Task.FromResult(ResultWrapper<FileSystemItem>.CreateByBoolean(false, null));
        }

        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="sourceItems">源文件系统条目集</param>
        /// <param name="destinationDirectory">目标文件系统目录条目</param>
        /// <param name="overwrite">是否重写</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper<FileSystemItem[]>> Copy(FileSystemItem[] sourceItems,
            DirectoryItem destinationDirectory,
            bool overwrite)
        {
            // Batch copy returns failure with null data.
            return Task.FromResult(ResultWrapper<FileSystemItem[]>.CreateByBoolean(false, null));
        }

        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="sourceItemIds">源文件系统条目ID集</param>
        /// <param name="destinationDirectoryId">目标文件系统目录条目ID</param>
        /// <param name="overwrite">是否重写</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper<FileSystemItem[]>> Copy(EntityId[] sourceItemIds, EntityId destinationDirectoryId,
            bool overwrite)
        {
            // Batch copy by ids returns the same fixed failure.
            return Task.FromResult(ResultWrapper<FileSystemItem[]>.CreateByBoolean(false, null));
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="items">文件系统条目集</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper> Delete(FileSystemItem[] items)
        {
            // Deletion returns failure and leaves the project unchanged.
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="itemIds">文件系统条目ID集</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper> Delete(EntityId[] itemIds)
        {
            // Same fixed failure for ids.
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="parent">上级目录</param>
        /// <param name="name">文件夹名称</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper<DirectoryItem>> MakeDirectory(DirectoryItem parent, string name)
        {
            // Directory creation returns failure with null data; the project has no subdirectories
            // here.
            return Task.FromResult(ResultWrapper<DirectoryItem>.CreateByBoolean(false, null));
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="parentId">上级目录的ID</param>
        /// <param name="name">文件夹名称</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper<DirectoryItem>> MakeDirectory(EntityId parentId, string name)
        {
            // Same fixed failure for a parent id.
            return Task.FromResult(ResultWrapper<DirectoryItem>.CreateByBoolean(false, null));
        }

        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="source">源文件系统条目</param>
        /// <param name="target">目标文件系统目录条目</param>
        /// <param name="overwrite">是否重写</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper> Move(FileSystemItem source, DirectoryItem target, bool overwrite)
        {
            // Each Move overload returns failure whatever the arguments.
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="sourceId">源文件系统条目ID</param>
        /// <param name="targetId">目标文件系统目录条目ID</param>
        /// <param name="overwrite">是否重写</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper> Move(EntityId sourceId, EntityId targetId, bool overwrite)
        {
            // Same fixed failure, with the ids unresolved.
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="sources">源文件系统条目集</param>
        /// <param name="target">目标文件系统目录</param>
        /// <param name="overwrite">是否重写</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper> Move(FileSystemItem[] sources, DirectoryItem target, bool overwrite)
        {
            // Batch move returns failure.
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="sourceIds">文件系统条目ID集</param>
        /// <param name="targetId">目标文件系统目录</param>
        /// <param name="overwrite">是否重写</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper> Move(EntityId[] sourceIds, EntityId targetId, bool overwrite)
        {
            // Batch move by ids returns failure.
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        /// <summary>
        /// 重命名
        /// </summary>
        /// <param name="item">源文件系统条目</param>
        /// <param name="newName">新名称</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper> Rename(FileSystemItem item, string newName)
        {
            // Renaming returns failure and the name is not used.
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        /// <summary>
        /// 重命名
        /// </summary>
        /// <param name="itemId">源文件系统条目ID</param>
        /// <param name="newName">新名称</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper> Rename(EntityId itemId, string newName)
        {
            // Same fixed failure for an id.
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="target">目标文件系统目录条目</param>
        /// <param name="filePaths">本地文件路径</param>
        public void Store(DirectoryItem target, string[] filePaths)
        {
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="targetId">目标文件系统目录条目ID</param>
        /// <param name="filePaths">本地文件路径</param>
        public void Store(EntityId targetId, string[] filePaths)
        {
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="target">目标文件系统目录条目</param>
        /// <param name="folderPath">本地文件夹路径</param>
        /// <param name="pattern">搜索选项</param>
        public void Store(DirectoryItem target, string folderPath, string pattern)
        {
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="targetId">目标文件系统目录条目ID</param>
        /// <param name="folderPath">本地文件夹路径</param>
        /// <param name="pattern">搜索选项</param>
        public void Store(EntityId targetId, string folderPath, string pattern)
        {
        }

        #endregion

        #region IFileSystemOrganizerAvailability实现

        /// <summary>
        /// 能否复制到目录
        /// </summary>
        /// <param name="items">文件系统条目 集</param>
        /// <param name="directory">目标目录</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper<bool>> CanCopyTo(FileSystemItem[] items, DirectoryItem directory)
        {
            // CreateByBoolean(true, false) means the query itself succeeded and the answer is "not
            // allowed"; callers must read the data, not just the success flag. The same pair is
            // used by every check in this region.
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, false));
        }

        /// <summary>
        /// 能否删除
        /// </summary>
        /// <param name="items">文件系统条目 集</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper<bool>> CanDelete(FileSystemItem[] items)
        {
            // Deletion is reported as not allowed, matching the Delete methods.
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, false));
        }

        /// <summary>
        /// 能否创建目录
        /// </summary>
        /// <param name="parent">创建目录所在的上级目录</param>
        /// <param name="directory">新目录</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper<bool>> CanMakeDirectory(DirectoryItem parent, DirectoryItem directory)
        {
            // Making a directory is reported as not allowed, matching MakeDirectory.
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, false));
        }

        /// <summary>
        /// 能否移动文件系统条目到其他目录
        /// </summary>
        /// <param name="items">被移动的文件系统条目 集</param>
        /// <param name="directory">目标目录</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper<bool>> CanMoveTo(FileSystemItem[] items, DirectoryItem directory)
        {
            // Moving is reported as not allowed, matching Move.
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, false));
        }

        /// <summary>
        /// 能否重命名
        /// </summary>
        /// <param name="item">需要重命名的文件系统条目</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper<bool>> CanRename(FileSystemItem item)
        {
            // Renaming is reported as not allowed, matching Rename.
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, false));
        }

        /// <summary>
        /// 能否上传文件到目录
        /// </summary>
        /// <param name="directory">目标目录</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper<bool>> CanUploadTo(DirectoryItem directory)
        {
            // Uploading is reported as not allowed, whatever directory is given.
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, false));
        }

        /// <summary>
        /// 能否查看详细属性
        /// </summary>
        /// <param name="item">需要查看详细属性的文件系统条目</param>
        /// <returns>异步操作 返回操作结果</returns>
        public Task<ResultWrapper<bool>> CanViewDetail(FileSystemItem item)
        {
            // Viewing details is reported as not allowed, matching ViewDetail.
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, false));
        }
        #endregion

        /// <summary>
        /// Shared end point of both public Execute overloads: applies the content, then sends
        /// feedback whose failure cannot change the result.
        /// </summary>
        private async Task<ResultWrapper> Execute(LoadedContentEntity content)
        {
            try
            {
                // Null content returns false without calling the apply service.
                if (null != content)
                {
                    // The FamilyName and FamilyTypeName of the returned data go into the feedback
                    // headers; null means the apply did not happen.
                    var applyData = await ContentApplyService.Apply(content);
                    if (null != applyData)
                    {
                        // Isolates the feedback step, so an error while building or sending it is
                        // logged and the apply still counts as success.
                        try
                        {
                            // Fixed module text, plus headers carrying the content id and the
                            // applied family and type names.
                            var feedback = new FeedbackEntity()
                            {
                                Type = FeedbackType.Api,
                                Module = "私有构件_本地构件:项目已载入构件"
                            }
                            .SetHeader("id", content.Id.ToString())
                            .SetHeader("familyName", applyData.FamilyName)
                            .SetHeader("familyTypeName", applyData.FamilyTypeName);

                            // The current host project is read only after the apply, to attach its
                            // name and path to the feedback.
                            var project = await RevitInfoService.GetCurrentProject();

                            // If the lookup does not succeed, or gives null data, Content stays
                            // unset and the feedback is still sent.
                            if (project.Result == Result.Success)
                            {
                                {
                                    var pro = project.Data;

                                    if (null != pro)
                                    {
                                        // A nested anonymous object holding the current project's
                                        // name and path.
                                        feedback.Content = new
                                        {
                                            current_project = new
                                            {
                                                name = pro.Name,
                                                path = pro.PathName
                                            }
                                        };
                                    }
                                }
                            }

                            // Awaited, so the caller's result waits until the feedback finishes or
                            // fails.
                            await ApplicationService.Feedback(feedback);
                        }
                        catch (Exception e)
                        {
                            Error(e);
                        }
                    }

                    // Success depends only on whether Apply returned data, not on the feedback.
                    return ResultWrapper.CreateByBoolean(null != applyData);
                }

                return ResultWrapper.CreateByBoolean(false);
            }
            catch (Exception e)
            {
                // Catches failures from Apply itself, which are logged and reported as false.
                Error(e);
            }

            return ResultWrapper.CreateByBoolean(false);
        }

        /// <summary>
        /// Raises Reset so that listeners can reload; the null-conditional call skips it when
        /// nobody subscribes.
        /// </summary>
        private void OnReset()
        {
            Reset?.Invoke(this, EventArgs.Empty);
        }
    }
}
