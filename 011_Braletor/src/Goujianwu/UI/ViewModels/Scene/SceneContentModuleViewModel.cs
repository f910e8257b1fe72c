/*
 * Lists the paged contents of one scene from the content service. Each filter property (Keyword,
 * CurrentPage, PageCapacity, Platform, RevitVersion, SelectedSortType) notifies and then reloads
 * through FireOnFilterChanged, unless IsHoldingFire is set. RefreshContents sends all current
 * filters in one request and refuses to start while a load is running. It ignores any response
 * older than the newest accepted one. The partition id used by every request is fetched
 * asynchronously after construction, and the scene thumbnail URI is resolved on first read.
 */
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Services;
using Braletor.Goujianwu.VisualLib.Pictures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Braletor.Goujianwu.UI.Views.Scene;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.ViewModels.Scene
{
    [TargetView(typeof(SceneContentView))]
    class SceneContentModuleViewModel : BaseViewModel
    {
        #region 构造函数

        /// <summary>
        /// Initialize is async void, so the constructor returns before PartitionId is set. A load
        /// started before then sends PartitionId's default value.
        /// </summary>
        public SceneContentModuleViewModel(IScene scene)
        {
            Scene = scene;//场景对象

            Initialize();
        }

        #endregion 构造函数

        #region Fields

        /// <summary>
        /// Used both to look up partitions and to list contents.
        /// </summary>
        public EntityId SpaceId { get; } = SpaceEntityMixin.ScenicId;

        List<ContentEntityFacade> _contents;

        IContentService _contentService;

        bool _isActivated = false;

        int _itemsCount = 0;

        ICommand _navToScenesCommand;

        IPartitionService _partitionService;

        string _platform;

        string _revitVersion;

        IRuntime _runtime;

        Uri _sceneThumbnail;

        string _sceneThumbnailUri;

        ICommand _sortCommand;

        SortType[] _sortTypes;

        IStaticFileService _staticFileService;

        IImageSourceProvider<string> _uriThumbnailProvider;

        IViewService _viewService;

        /// <summary>
        /// Defaults: page 1, 30 items per page, empty keyword, and sort by download count
        /// descending.
        /// </summary>
        int _currentPage = 1;

        string _keyword = string.Empty;

        int _pageCapacity = 30;

        SortType _selectedSortType = SortType.ByDownloadCountDescending;

        /// <summary>
        /// Request time of the newest response accepted. It starts at MinValue, so no response can
        /// be older and the first one always passes.
        /// </summary>
        private DateTime LastFamilyCollectionRequestTime { get; set; } = DateTime.MinValue;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Every SortType value once, in enum order, built on first read and cached.
        /// </summary>
        public SortType[] AlternateSortTypes => _sortTypes ?? (_sortTypes = Enum.GetValues(typeof(SortType)).Cast<SortType>().ToArray());

        public List<ContentEntityFacade> Contents
        {
            get { return _contents; }
            set
            {
                _contents = value;
                // The setter expects a non-null list and marks every item as shown before
                // notifying. It also raises ContentsCount and ContentsIsEmpty, since both derive
                // from Contents.
                _contents.ForEach(content => { if (!content.Show) content.Show = true; });
                OnPropertyChanged(nameof(Contents));
                OnPropertyChanged(nameof(ContentsCount));
                OnPropertyChanged(nameof(ContentsIsEmpty));
            }
        }

        public int ContentsCount => Contents?.Count ?? 0;

        public IContentService ContentService => _contentService ?? (_contentService = Container.GetService<IContentService>());

        public bool ContentsIsEmpty => !(Contents?.Any() ?? false);

        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                OnPropertyChanged(nameof(CurrentPage));
                FireOnFilterChanged(nameof(CurrentPage));
            }
        }

        public virtual bool IsActivated
        {
            get { return _isActivated; }
            set
            {
                if (_isActivated == value) return;

                _isActivated = value;
                OnPropertyChanged(nameof(IsActivated));
            }
        }

        public bool IsAnythingLoading => LoadingService.Service.Loading;

        /// <summary>
        /// While true, filter setters still store their values and notify, but do not reload.
        /// Several filters can be set and then loaded with one Refresh.
        /// </summary>
        public bool IsHoldingFire { get; set; }

        /// <summary>
        /// Re-entry guard for RefreshContents. It is set and cleared only there.
        /// </summary>
        public bool IsLoadingContents { get; set; }

        public int ItemsCount
        {
            get { return _itemsCount; }
            set
            {
                _itemsCount = value;
                OnPropertyChanged(nameof(ItemsCount));
            }
        }

        public string Keyword
        {
            get { return _keyword; }
            set
            {
                _keyword = value;
                OnPropertyChanged(nameof(Keyword));
                FireOnFilterChanged(nameof(Keyword));
            }
        }

        public override string Name => Scene.Name;

        public ICommand NavToScenesCommand => _navToScenesCommand ?? (_navToScenesCommand = new DelegateCommand(parameter =>
        {
            ViewService.ShowPath("/scene/scenes");
        }));

        public int PageCapacity
        {
            get { return _pageCapacity; }
            set
            {
                _pageCapacity = value;
                OnPropertyChanged(nameof(PageCapacity));
                FireOnFilterChanged(nameof(PageCapacity));
            }
        }

        /// <summary>
        /// 版本分区id
        /// </summary>
        public EntityId PartitionId { get; set; }

        public IPartitionService PartitionService => _partitionService ?? (_partitionService = Container.GetService<IPartitionService>());

        public string Platform
        {
            // A blank value is replaced from the runtime's app name on read, so setting it blank
            // makes the next read ask the runtime again. RevitVersion does the same with the app
            // version.
            get { return string.IsNullOrWhiteSpace(_platform) ? (_platform = Runtime.GetAppName()) : _platform; }
            set
            {
                _platform = value;
                OnPropertyChanged(nameof(Platform));
                FireOnFilterChanged(nameof(Platform));
            }
        }

        public string RevitVersion
        {
            get { return string.IsNullOrWhiteSpace(_revitVersion) ? (_revitVersion = Runtime.GetAppVersion()) : _revitVersion; }
            set
            {
                _revitVersion = value;
                OnPropertyChanged(nameof(RevitVersion));
                FireOnFilterChanged(nameof(RevitVersion));
            }
        }

        public IScene Scene { get; }

        /// <summary>
        /// Built once from the static file service for the scene's raw thumbnail path. It is
        /// separate from SceneThumbnailUri, which is resized and falls back to a default.
        /// </summary>
        public Uri SceneThumbnail => _sceneThumbnail ?? (_sceneThumbnail = new Uri(StaticFileService.GetStaticFile(Scene.SceneThumbnailUri)));

        public string SceneThumbnailUri
        {
            get
            {
                // While blank, a read starts an asynchronous lookup and returns the blank value at
                // once. The setter later raises the change so bindings pick up the result. Each
                // read made before the lookup completes starts another lookup.
                if (string.IsNullOrWhiteSpace(_sceneThumbnailUri)) RefreshSceneThumbnailUri();
                return _sceneThumbnailUri;
            }

            set
            {
                _sceneThumbnailUri = value;
                OnPropertyChanged(nameof(SceneThumbnailUri));
            }
        }

        public SortType SelectedSortType
        {
            get { return _selectedSortType; }
            set
            {
                _selectedSortType = value;
                OnPropertyChanged(nameof(SelectedSortType));
                FireOnFilterChanged(nameof(SelectedSortType));
            }
        }

        public ICommand SortCommand => _sortCommand ?? (_sortCommand = new DelegateCommand((parameter) =>
        {
            if (parameter is SortType sortType) SelectedSortType = sortType;
        }));

        public IStaticFileService StaticFileService => _staticFileService ?? (_staticFileService = Container.GetService<IStaticFileService>());

        public IImageSourceProvider<string> UriThumbnailProvider => _uriThumbnailProvider ?? (_uriThumbnailProvider = Container.GetService<IImageSourceProvider<string>>());

        public IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());
        protected IRuntime Runtime => _runtime ?? (_runtime = Container.GetService<IRuntime>());

        #endregion Properties

        #region Methods

        /// <summary>
        /// Does the same work as Initialize, so when both run, the loading handler is attached
        /// twice and the partitions are fetched twice.
        /// </summary>
        public override async void OnInitialized()
        {
            LoadingService.Service.LoadingStatusChanged += (o, e) => { OnPropertyChanged(nameof(IsAnythingLoading)); };

            //取分区列表
            var pResult = await PartitionService.ListAll(SpaceId);

            // Takes the first partition's id. Null Data or an empty list gives null.
            PartitionId = pResult.Data?.FirstOrDefault()?.Id;
        }

        public override async void Refresh()
        {
            // An inactive scene ignores Refresh and keeps its current list.
            if (IsActivated) await RefreshContents();
        }

        private void FireOnFilterChanged(string filterName)
        {
            if (!IsHoldingFire) OnFilterChanged(filterName);
        }

        private async void Initialize()
        {
            LoadingService.Service.LoadingStatusChanged += (o, e) => { OnPropertyChanged(nameof(IsAnythingLoading)); };

            //取分区列表
            var pResult = await PartitionService.ListAll(SpaceId);

            PartitionId = pResult.Data?.FirstOrDefault()?.Id;
        }

        private async void OnFilterChanged(string filterName)
        {
            await RefreshContents();
        }

        private async Task RefreshContents()
        {
            // A call made while a load is running returns at once without loading.
            if (IsLoadingContents) return;
            IsLoadingContents = true;
            IsLoading = true;

            try
            {
                // The current Keyword is sent with the request, so changing Keyword reloads and
                // narrows the results.
                var d = await ContentService.ListAll(SpaceId, PartitionId, new ListContentCriteriaEntity
                {
                    CategoryId = null,
                    IsParametric = null,
                    Keyword = Keyword,
                    Page = CurrentPage,
                    PageCapacity = PageCapacity,
                    Platform = Platform,
                    SceneId = Scene.Id,
                    ShopId = null,
                    Sort = SelectedSortType,
                    Subject = null,
                    Version = RevitVersion,
                    TriggerRegion = "Scenes"
                });

                // Drops a response older than the newest one accepted. For example, a response
                // stamped t=1 arriving after one stamped t=2 is ignored.
                if (d.RequestTime < LastFamilyCollectionRequestTime) return;
                LastFamilyCollectionRequestTime = d.RequestTime;

                // A failed result keeps the old Contents and ItemsCount, although its request time
                // has already been recorded.
                if (d.Result != Result.Success) return;

                try
                {
                    Contents = d.Data.Select(content => new ContentEntityFacade(content)).ToList();
                    // This is the server's total across all pages, while ContentsCount counts only
                    // this page. For example, 95 matches at 30 per page give ContentsCount up to
                    // 30 and ItemsCount 95.
                    ItemsCount = d.Data.TotalCount;//加载总数
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
            finally
            {
                // Runs on every exit, including the early returns above, so the next filter change
                // can load again.
                IsLoading = false;
                IsLoadingContents = false;
            }
        }

        private async void RefreshSceneThumbnailUri()
        {
            var uri = await UriThumbnailProvider.ProvideImageUriAsync(Scene.SceneThumbnailUri, new Size(328, 168));
            // Asks for a 328×168 image URI and uses the default file thumbnail when none comes
            // back.
            if (string.IsNullOrWhiteSpace(uri)) uri = GjwPictures.DefaultFileThumbnailUri;
            SceneThumbnailUri = uri;
        }

        #endregion Methods
    }
}
