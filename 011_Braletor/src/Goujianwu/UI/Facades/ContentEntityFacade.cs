/*
 * Wraps one IContent for a content list and exposes its display data along with commands to place
 * it, collect it, view its details and save it as a chosen version. Services are resolved from
 * Container on first use and cached. The thumbnail, thumbnail URI and save-as version list load
 * asynchronously: a getter or command starts the load, and the result arrives later through a
 * property setter that raises PropertyChanged, so bindings pick it up. Each async handler catches
 * its own exceptions and logs them, and user-facing actions also show an error notification.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Domain.Creation;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Facades
{
    public class ContentEntityFacade : SelectableObject, IFacade<IContent>
    {
        private IApplicationService _applicationService;
        private IContentApplyService _contentApplyService;
        private IContentService _contentService;
        private IImageSourceProvider<IContent> _contentThumbnailProvider;
        private string _displayName;
        private bool _isCollected;
        private string _platform;
        private ICommand _refreshSaveAsItemsCommand;
        private IRevitInfoService _revitInfoService;
        private IRfaService _rfaService;
        private int? _rootCategoryId;
        private IRuntime _runtime;
        private ContentVersionEntity[] _saveAsItems;
        private bool _show;
        private ImageSource _thumbnail;
        private string _thumbnailUri;
        private IViewService _viewService;

        /// <summary>
        /// An exception inside the try block is logged and ends construction at that point, so
        /// commands assigned after the failing step stay null.
        /// </summary>
        public ContentEntityFacade(IContent content)
        {
            _thumbnailSize = new System.Windows.Size(100, 100);
            ShowSaveAs = true;
            try
            {
                Model = content;
                RefreshDisplayName();

                // The first two characters of the category id are read as a number, for example id
                // 1203 gives 12. An id shorter than two characters leaves RootCategoryId null. A
                // non-numeric prefix throws into the catch below.
                var id = CategoryId?.Value?.ToString();
                if ((id?.Length ?? 0) >= 2)
                    RootCategoryId = Convert.ToInt32(id?.Substring(0, 2));

                // Without a version (or a ContentVersionEntity parameter) SaveAsCommand downloads
                // the one the service picks for the running Revit.
                SaveAsCommand = new CloudContentSaveAsCommand(content);

                PlaceCommand = new DelegateCommand(OnPlace);
                CollectCommand = new DelegateCommand(OnCollect);
                ViewDetailCommand = new DelegateCommand(OnViewDetail);
                ViewPrintCommand = new DelegateCommand(param => { });
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        /// <summary>
        /// Requested size for both the thumbnail image and its URI.
        /// </summary>
        private readonly System.Windows.Size _thumbnailSize;

        public EntityId CategoryId => Model.CategoryId;

        public ICommand CollectCommand { get; }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; OnPropertyChanged(nameof(DisplayName)); }
        }

        public bool HasPrint => Model.HasPrint;

        public EntityId Id => Model.Id;

        /// <summary>
        /// Whether the content can be used (placed, downloaded): its processing on the server has succeeded.
        /// </summary>
        public bool IsAvailable => Model.Status == ProcessStatus.Success;

        public bool IsCollected
        {
            get { return _isCollected; }
            set { _isCollected = value; OnPropertyChanged(nameof(IsCollected)); }
        }

        public bool IsParametric => Model.IsParametric;

        public IContent Model { get; }

        public string Name
        {
            get {return Model.Name; }
            set { Model.Name = value; RefreshDisplayName(); OnPropertyChanged(nameof(Name)); }
        }

        public ICommand PlaceCommand { get; }

        /// <summary>
        /// The runtime's app name is cached; a blank result is fetched again on the next read.
        /// </summary>
        public string Platform
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_platform))
                    return _platform;
                return _platform = Runtime.GetAppName();
            }
        }

        /// <summary>
        /// After a successful load, later executions return at once without calling the service. A
        /// non-success result or an exception leaves SaveAsItems null, so running the command again
        /// retries. Each version becomes a ContentVersionEntity tied to this content.
        /// </summary>
        public ICommand RefreshSaveAsItemsCommand
        {
            get
            {
                return _refreshSaveAsItemsCommand ?? (_refreshSaveAsItemsCommand = new DelegateCommand(async parameter =>
                {
                    if (SaveAsItems != null)
                        return;
                    try
                    {
                        var res = await ContentService.GetContentVersions(Model.Id, Platform);
                        // Each version string must parse as an int; otherwise int.Parse throws, the
                        // error is logged below and the list stays null.
                        SaveAsItems = res.Result == Result.Success
                            ? res.Data.Select(version => new ContentVersionEntity(Model, int.Parse(version))).ToArray()
                            : null;
                    }
                    catch (Exception e)
                    {
                        this.Error(e);
                    }
                }));
            }
        }

        public IRevitInfoService RevitInfoService => _revitInfoService ?? (_revitInfoService = Container.GetService<IRevitInfoService>());

        public int? RootCategoryId
        {
            get { return _rootCategoryId; }
            set { _rootCategoryId = value; OnPropertyChanged(nameof(RootCategoryId)); }
        }

        public IRuntime Runtime => _runtime ?? (_runtime = Container.GetService<IRuntime>());

        public ICommand SaveAsCommand { get; }

        public ContentVersionEntity[] SaveAsItems
        {
            get { return _saveAsItems; }
            set { _saveAsItems = value; OnPropertyChanged(nameof(SaveAsItems)); }
        }

        public bool Show
        {
            get { return _show; }
            set { _show = value; OnPropertyChanged(nameof(Show)); }
        }

        public bool ShowSaveAs { get; }

        /// <summary>
        /// Returns null until the asynchronous load finishes; RefreshThumbnail then assigns the
        /// image through the setter, which raises PropertyChanged. While the field is still null,
        /// every read starts another load.
        /// </summary>
        public ImageSource Thumbnail
        {
            get
            {
                if (_thumbnail == null)
                    RefreshThumbnail();
                return _thumbnail;
            }
            set { _thumbnail = value; OnPropertyChanged(nameof(Thumbnail)); }
        }

        /// <summary>
        /// Same deferred pattern as Thumbnail, but keyed on a blank URI rather than null.
        /// </summary>
        public string ThumbnailUri
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_thumbnailUri))
                    RefreshThumbnailUri();
                return _thumbnailUri;
            }
            set { _thumbnailUri = value; OnPropertyChanged(nameof(ThumbnailUri)); }
        }

        public ICommand ViewDetailCommand { get; }

        public ICommand ViewPrintCommand { get; }

        private IApplicationService ApplicationService => _applicationService ?? (_applicationService = Container.GetService<IApplicationService>());

        private IContentApplyService ContentApplyService => _contentApplyService ?? (_contentApplyService = Container.GetService<IContentApplyService>());

        private IContentService ContentService => _contentService ?? (_contentService = Container.GetService<IContentService>());

        private IImageSourceProvider<IContent> ContentThumbnailProvider => _contentThumbnailProvider ?? (_contentThumbnailProvider = Container.GetService<IImageSourceProvider<IContent>>());

        private IRfaService RfaService => _rfaService ?? (_rfaService = Container.GetService<IRfaService>());

        private IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

        /// <summary>
        /// Strips a trailing .rfa in any letter case, so Chair.RFA displays as Chair, while a name
        /// that is only .rfa becomes empty. The Name setter calls this again after each change.
        /// </summary>
        private void RefreshDisplayName()
        {
            if (Name == null)
            {
                DisplayName = null;
                return;
            }
            DisplayName = Name.ToLower().EndsWith(".rfa") ? Name.Substring(0, Name.Length - 4) : Name;
        }

        private async void RefreshThumbnail()
            => Thumbnail = await ContentThumbnailProvider.ProvideImageSourceAsync(Model, _thumbnailSize);

        private async void RefreshThumbnailUri()
            => ThumbnailUri = await ContentThumbnailProvider.ProvideImageUriAsync(Model, _thumbnailSize);

        /// <summary>
        /// Places the content through the apply service. Only when apply data comes back does it
        /// send usage feedback carrying the content id, family name and family type name. The
        /// feedback module and trigger region depend on the content's space, and the current
        /// project's name and path are attached when that lookup succeeds. Feedback errors have
        /// their own catch, so they are only logged; failures while placing also notify the user.
        /// </summary>
        private async void OnPlace(object parameter)
        {
            try
            {
                // A null result skips the feedback step without telling the user anything.
                var applyData = await ContentApplyService.Apply(Model.SpaceId, Model.PartitionId, Model.Id);
                if (applyData != null)
                {
                    try
                    {
                        var feedback = new FeedbackEntity
                        {
                            Type = FeedbackType.FeedbackWithDetail
                        }.SetHeader("id", Model.Id.ToString())
                            .SetHeader("familyName", applyData.FamilyName)
                            .SetHeader("familyTypeName", applyData.FamilyTypeName);

                        // Public and scenic spaces share a module value but differ in trigger
                        // region. Private and local spaces set only the module, and any other
                        // space sets neither.
                        if (Model.SpaceId == SpaceEntityMixin.PublicId)
                        {
                            feedback.Module = "店铺构件";
                            feedback.SetHeader("triggerRegion", "Shop_Gjw");
                        }
                        else if (Model.SpaceId == SpaceEntityMixin.ScenicId)
                        {
                            feedback.Module = "店铺构件";
                            feedback.SetHeader("triggerRegion", "Scenes");
                        }
                        else if (Model.SpaceId == SpaceEntityMixin.PrivateId)
                            feedback.Module = "私有构件_云盘构件";
                        else if (Model.SpaceId == SpaceEntityMixin.LocalId)
                            feedback.Module = "私有构件_本地构件";

                        var projectRes = await RevitInfoService.GetCurrentProject();
                        if (projectRes.Result == Result.Success)
                        {
                            ProjectEntity project = projectRes.Data;
                            if (project != null)
                                feedback.Content = Tuple.Create(Tuple.Create(project.Name, project.PathName));
                        }
                        await ApplicationService.Feedback(feedback);
                    }
                    catch (Exception ex)
                    {
                        this.Error(ex);
                    }
                }
            }
            catch (Exception exception)
            {
                this.Error(exception);
                ViewService.NotifyError("布置族出现问题");
            }
        }

        /// <summary>
        /// Collecting clones this content into the private space's default partition, with
        /// SourceContentId pointing back to it. The tab type is passed only for public or scenic
        /// content and is null otherwise, including when Model is null. A non-success result and an
        /// exception both show the failure notification, but only the exception is logged.
        /// </summary>
        private async void OnCollect(object parameter)
        {
            try
            {
                string tabType = null;
                if (Model != null)
                {
                    if (Model.SpaceId == SpaceEntityMixin.PublicId)
                        tabType = "Shop_Gjw";
                    else if (Model.SpaceId == SpaceEntityMixin.ScenicId)
                        tabType = "Scenes";
                }
                var result = await ContentService.Create(SpaceEntityMixin.PrivateId, PartitionEntityMixin.DefaultPartitionId, new ContentCreationData(ContentCreationAction.Clone)
                {
                    SourceContentId = Id
                }, tabType);
                if (result.Result == Result.Success)
                {
                    ViewService.NotifyInfo("已收藏，可在“我的构件”找到");
                }
                else
                {
                    ViewService.NotifyError("收藏失败");
                }
            }
            catch (Exception e)
            {
                this.Error(e);
                ViewService.NotifyError("收藏失败");
            }
        }

        /// <summary>
        /// The detail view opens only when the call succeeds. A non-success result stays silent,
        /// while an exception is logged and reported to the user.
        /// </summary>
        private async void OnViewDetail(object parameter)
        {
            try
            {
                var detail = await RfaService.GetContentDetail(Model, null, "ViewingDetail");
                if (detail.Result == Result.Success)
                    ViewService.ShowDetail(detail.Data);
            }
            catch (Exception e)
            {
                this.Error(e);
                ViewService.NotifyError("查看详情失败");
            }
        }
    }
}
