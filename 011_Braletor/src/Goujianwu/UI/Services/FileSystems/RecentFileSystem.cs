/*
 * Presents the recently used content list to the browsing UI as a read-only, single-level file
 * system. Listing asks the recent content service for entries that match the caller's keyword and
 * time range, then turns each entry into a browser item through the converter. Executing an item
 * looks the entry up by id and applies it through the content apply service; when that yields
 * family data, it also sends an apply feedback record. Thumbnails go the other way, converting a
 * browser item back into a recent entry for the image provider. Services are pulled from the
 * container on first use and cached, and the Reset event fires whenever the current project or the
 * recent list changes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Misc;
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
    internal class RecentFileSystem : LogObject, IFileSystem, IFileBrowser, IFileSystemAvailability
    {
        #region Fields

        /// <summary>
        /// Backing fields for lazily resolved services. Each stays null until the matching property
        /// is first read, and that property then stores the container's result so later reads reuse
        /// it.
        /// </summary>
        private IApplicationService _applicationService;

        private IContentApplyService _contentApplyService;

        private IConverter<RecentContentEntity, FileSystemItem> _converter;

        private IImageSourceProvider<RecentContentEntity> _imageSourceProvider;

        private IRecentContentService _recentContentService;

        private IRevitInfoService _revitInfoService;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Reading RevitInfoService and RecentContentService here resolves those two services at
        /// construction. The other services wait until they are first used.
        /// </summary>
        public RecentFileSystem()
        {
            RevitInfoService.ProjectChanged += RevitInfoService_ProjectChanged;
            RecentContentService.RecentContentChanged += RecentContentService_RecentContentChanged;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The first read fetches from the container and caches the result in the field. If the
        /// container returns null, the field stays null and the next read asks the container again.
        /// </summary>
        private IApplicationService ApplicationService => _applicationService ?? (_applicationService = Container.GetService<IApplicationService>());

        private IContentApplyService ContentApplyService => _contentApplyService ?? (_contentApplyService = Container.GetService<IContentApplyService>());

        private IConverter<RecentContentEntity, FileSystemItem> Converter => _converter ?? (_converter = Container.GetService<IConverter<RecentContentEntity, FileSystemItem>>());

        /// <summary>
        /// Built once per instance by the initializer, at 96 by 96. It is returned whenever the
        /// image provider yields no image.
        /// </summary>
        private ImageSource DefaultImageSource { get; } = Resources.default_thumbnail.AsImageSource(96, 96);

        private IImageSourceProvider<RecentContentEntity> ImageSourceProvider => _imageSourceProvider ?? (_imageSourceProvider = Container.GetService<IImageSourceProvider<RecentContentEntity>>());

        private IRecentContentService RecentContentService => _recentContentService ?? (_recentContentService = Container.GetService<IRecentContentService>());

        private IRevitInfoService RevitInfoService => _revitInfoService ?? (_revitInfoService = Container.GetService<IRevitInfoService>());

        #endregion Properties

        #region Methods

        /// <summary>
        /// Access is granted to any item without looking it up, and the access type is not checked.
        /// </summary>
        public Task<ResultWrapper> CanAccess(FileSystemItem item, FileSystemAccess accessType)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(true));
        }

        public Task<ResultWrapper> CanAccess(EntityId itemId, FileSystemAccess accessType)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(true));
        }

        /// <summary>
        /// The result is true only when the entry exists and applying it returns data. For example,
        /// an unknown id makes GetContent return null, so the method returns false without calling
        /// Apply.
        /// </summary>
        public async Task<ResultWrapper> Execute(EntityId itemId)
        {
            try
            {
                var content = await RecentContentService.GetContent(itemId);
                if (null != content)
                {
                    // If Apply returns null, no feedback is sent and the result is false.
                    var applyData = await ContentApplyService.Apply(content);
                    if (null != applyData)
                    {
                        // This inner try keeps a failing feedback send from turning a successful
                        // apply into a failure. The error is logged and the method still returns
                        // true.
                        try
                        {
                            // The feedback carries the entry id and the applied family and type
                            // names as headers, alongside the apply type and the module label.
                            var feedback = new FeedbackEntity { Type = FeedbackType.Apply, Module = "本地构件_最近使用" }.SetHeader("id", content.Id.ToString()).SetHeader("familyName", applyData.FamilyName).SetHeader("familyTypeName", applyData.FamilyTypeName);
                            await ApplicationService.Feedback(feedback);
                        }
                        catch (Exception e)
                        {
                            Error(e);
                        }
                    }

                    return ResultWrapper.CreateByBoolean(null != applyData);
                }

                return ResultWrapper.CreateByBoolean(false);
            }
            catch (Exception e)
            {
                Error(e);
                return ResultWrapper.CreateByBoolean(false);
            }
        }

        /// <summary>
        /// Delegates to the id overload. The file argument must be non-null because its Id is read
        /// directly.
        /// </summary>
        public Task<ResultWrapper> Execute(FileItem file)
        {
            return Execute(file.Id);
        }

        /// <summary>
        /// Existence is not checked, so every item and every id is reported present.
        /// </summary>
        public Task<ResultWrapper> Exists(FileSystemItem item)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(true));
        }

        public Task<ResultWrapper> Exists(EntityId itemId)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(true));
        }

        /// <summary>
        /// The browser item is converted back to a recent entry so the provider can build its
        /// image, and a fixed 100 by 100 size is requested. A null from the provider falls back to
        /// the default thumbnail, so success always carries an image; an exception gives failure
        /// with the exception message.
        /// </summary>
        public Task<ResultWrapper<ImageSource>> GenerateThumbnail(FileSystemItem item, Size size)
        {
            try
            {
                var image = ImageSourceProvider.ProvideImageSource(Converter.ConvertBack(item), new Size(100, 100)) ?? DefaultImageSource;
                return Task.FromResult(ResultWrapper<ImageSource>.CreateByBoolean(true, image));
            }
            catch (Exception e)
            {
                Error(e);
                return Task.FromResult(ResultWrapper<ImageSource>.CreateByBoolean(false, null, e.Message));
            }
        }

        /// <summary>
        /// Reports success with no image passed, so callers of the id overload get no thumbnail.
        /// </summary>
        public Task<ResultWrapper<ImageSource>> GenerateThumbnail(EntityId itemId, Size size)
        {
            return Task.FromResult(ResultWrapper<ImageSource>.CreateByBoolean(true));
        }

        /// <summary>
        /// Follows the same conversion path as GenerateThumbnail but uses the provider's async URI
        /// method. A null, empty or whitespace URI comes back as null, and so does any exception
        /// after it is logged.
        /// </summary>
        public async Task<string> GenerateThumbnailUri(FileSystemItem item, Size size)
        {
            try
            {
                var uri = await ImageSourceProvider.ProvideImageUriAsync(Converter.ConvertBack(item), new Size(100, 100));
                if (!string.IsNullOrWhiteSpace(uri))
                {
                    return uri;
                }

                return null;
            }
            catch (Exception e)
            {
                Error(e);
                return null;
            }
        }

        /// <summary>
        /// The id-only overload has no URI source and returns null.
        /// </summary>
        public Task<string> GenerateThumbnailUri(EntityId itemId, Size size)
        {
            return Task.FromResult<string>(null);
        }

        /// <summary>
        /// Recent entries have no parent chain, so success is reported without a parent array.
        /// </summary>
        public Task<ResultWrapper<DirectoryItem[]>> GetParent(FileSystemItem item, bool recursive)
        {
            return Task.FromResult(ResultWrapper<DirectoryItem[]>.CreateByBoolean(true));
        }

        public Task<ResultWrapper<DirectoryItem[]>> GetParent(EntityId itemId, bool recursive)
        {
            return Task.FromResult(ResultWrapper<DirectoryItem[]>.CreateByBoolean(true));
        }

        /// <summary>
        /// The root is a synthetic directory with id 0, named after the current project. When the
        /// project lookup does not succeed, there is no root and the call fails; exceptions from
        /// the lookup are not caught here.
        /// </summary>
        public async Task<ResultWrapper<DirectoryItem>> GetRootDirectory()
        {
            var project = await RevitInfoService.GetCurrentProject();
            if (Result.Succeed == project.Result)
            {
                return ResultWrapper<DirectoryItem>.CreateByBoolean(true, new DirectoryItem(new EntityId(0)) { Name = project.Data.Name });
            }

            return ResultWrapper<DirectoryItem>.CreateByBoolean(false);
        }

        /// <summary>
        /// A null directory is passed on as a null id, which the id overload never reads.
        /// </summary>
        public Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(DirectoryItem directory, ListItemOptions options)
        {
            return ListItems(directory?.Id, options);
        }

        /// <summary>
        /// The directory is ignored: every listing is the same flat recent list, filtered only by
        /// the options' pattern and time range. The options argument must be non-null because its
        /// members are read directly.
        /// </summary>
        public async Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(EntityId directoryId, ListItemOptions options)
        {
            var contents = await RecentContentService.GetContents(new ListRecentContentCriteriaEntity
            {
                Keyword = options.Pattern,
                StarTime = options.StartTime,
                EndTime = options.EndTime
            });
            // A null collection from the service means failure, while an empty one is success with
            // zero items.
            if (null != contents)
            {
                // Converter.Convert is applied once per entry, in the order the service returns
                // them. The total passed with the list equals its own count, so the result is one
                // complete page; for example, three matching entries give three items and a total
                // of 3.
                var items = contents.Select(Converter.Convert).ToList();
                return ResultWrapper<FileSystemItemCollectionEntity>.CreateByBoolean(true, new FileSystemItemCollectionEntity(items, items.Count));
            }

            return ResultWrapper<FileSystemItemCollectionEntity>.CreateByBoolean(false);
        }

        /// <summary>
        /// Raised through OnReset when the project or the recent list changes, telling subscribers
        /// to list again.
        /// </summary>
        public event EventHandler Reset;

        /// <summary>
        /// Details are not available for recent entries, so both overloads report failure.
        /// </summary>
        public Task<ResultWrapper> ViewDetail(EntityId itemId)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        public Task<ResultWrapper> ViewDetail(FileSystemItem item)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        /// <summary>
        /// Copy, delete, make-directory, move and rename all report failure without touching
        /// anything, which keeps the recent list read-only.
        /// </summary>
        public Task<ResultWrapper<FileSystemItem>> Copy(FileSystemItem sourceItem, DirectoryItem destinationDirectory, bool overwrite)
        {
            return Task.FromResult(ResultWrapper<FileSystemItem>.CreateByBoolean(false));
        }

        public Task<ResultWrapper<FileSystemItem>> Copy(EntityId sourceItemId, EntityId destinationDirectoryId, bool overwrite)
        {
            return Task.FromResult(ResultWrapper<FileSystemItem>.CreateByBoolean(false));
        }

        public Task<ResultWrapper<FileSystemItem[]>> Copy(FileSystemItem[] sourceItems, DirectoryItem destinationDirectory, bool overwrite)
        {
            return Task.FromResult(ResultWrapper<FileSystemItem[]>.CreateByBoolean(false));
        }

        public Task<ResultWrapper<FileSystemItem[]>> Copy(EntityId[] sourceItemIds, EntityId destinationDirectoryId, bool overwrite)
        {
            return Task.FromResult(ResultWrapper<FileSystemItem[]>.CreateByBoolean(false));
        }

        public Task<ResultWrapper> Delete(FileSystemItem[] items)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        public Task<ResultWrapper> Delete(EntityId[] itemIds)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        public Task<ResultWrapper<DirectoryItem>> MakeDirectory(DirectoryItem parent, string name)
        {
            return Task.FromResult(ResultWrapper<DirectoryItem>.CreateByBoolean(false));
        }

        public Task<ResultWrapper<DirectoryItem>> MakeDirectory(EntityId parentId, string name)
        {
            return Task.FromResult(ResultWrapper<DirectoryItem>.CreateByBoolean(false));
        }

        public Task<ResultWrapper> Move(FileSystemItem source, DirectoryItem target, bool overwrite)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        public Task<ResultWrapper> Move(EntityId sourceId, EntityId targetId, bool overwrite)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        public Task<ResultWrapper> Move(FileSystemItem[] sources, DirectoryItem target, bool overwrite)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        public Task<ResultWrapper> Move(EntityId[] sourceIds, EntityId targetId, bool overwrite)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        public Task<ResultWrapper> Rename(FileSystemItem item, string newName)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        public Task<ResultWrapper> Rename(EntityId itemId, string newName)
        {
            return Task.FromResult(ResultWrapper.CreateByBoolean(false));
        }

        /// <summary>
        /// Storing files into the recent list is accepted but does nothing, and no result is
        /// returned to show it.
        /// </summary>
        public void Store(DirectoryItem target, string[] filePaths)
        {
        }

        public void Store(EntityId targetId, string[] filePaths)
        {
        }

        public void Store(DirectoryItem target, string folderPath, string pattern)
        {
        }

        public void Store(EntityId targetId, string folderPath, string pattern)
        {
        }

        /// <summary>
        /// Each capability check returns a successful query whose answer is false: the question was
        /// answered, and the answer is no. This differs from a failed query.
        /// </summary>
        public Task<ResultWrapper<bool>> CanCopyTo(FileSystemItem[] items, DirectoryItem directory)
        {
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, false));
        }

        public Task<ResultWrapper<bool>> CanDelete(FileSystemItem[] items)
        {
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, false));
        }

        public Task<ResultWrapper<bool>> CanMakeDirectory(DirectoryItem parent, DirectoryItem directory)
        {
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, false));
        }

        public Task<ResultWrapper<bool>> CanMoveTo(FileSystemItem[] items, DirectoryItem directory)
        {
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, false));
        }

        public Task<ResultWrapper<bool>> CanRename(FileSystemItem item)
        {
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, false));
        }

        public Task<ResultWrapper<bool>> CanUploadTo(DirectoryItem directory)
        {
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, false));
        }

        public Task<ResultWrapper<bool>> CanViewDetail(FileSystemItem item)
        {
            return Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, false));
        }

        /// <summary>
        /// The null-conditional invoke skips raising the event when no handler is attached.
        /// </summary>
        private void OnReset()
        {
            Reset?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Any change to the recent list makes earlier listings out of date, so it triggers Reset.
        /// </summary>
        private void RecentContentService_RecentContentChanged(object sender, EventArgs e)
        {
            OnReset();
        }

        /// <summary>
        /// The root name comes from the current project, so a project switch also triggers Reset.
        /// </summary>
        private void RevitInfoService_ProjectChanged(object sender, EventArgs e)
        {
            OnReset();
        }

        #endregion Methods
    }
}
