/*
 * Lists the components shared to an enterprise space, with a category tree, keyword, version and
 * status filters, paging and a sort. The constructor sets defaults, subscribes to user status
 * changes and starts loading the user and the space info. Filter setters report through
 * FireOnFilterChanged, which does nothing while IsHoldingFire is set, so grouped changes run
 * inside ProceedWithHoldingFire and end in one explicit FireOnFilterChanged call. OnFilterChanged
 * then rebuilds or recounts the category tree as needed and loads the page of families.
 * FetchCategoryCollection and RefreshFamilyCollection drop responses older than the last request
 * sequence they saw, and a family load asked for during another one runs after it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Authentication;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.UI.Annotations;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Events;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Services;
using Braletor.Goujianwu.UI.Views.Enterprise;

namespace Braletor.Goujianwu.UI.ViewModels.Enterprise
{
    [TargetView(typeof (SharedEnterpriseComponentResourceView))]
    public class SharedEnterpriseComponentResourceViewModel : BaseViewModel, ISpaceViewModel, IRefreshable
    {
        #region Private Fields

        private ICommand _clearFiltrationCommand;

        private ICommand _clickCategoryCommand;

        /// <summary>
        /// Filled lazily by ComponentStatus and then reused.
        /// </summary>
        private string[] _componentStatus;

        private List<CategoryFacade> _currentCategoryTree;

        private int _currentPage;

        private CategoryFacade _currentRootCategory;

        private IEnterpriseSpaceInfo _enterpriseSpaceInfo;

        private List<ResourceEntityFacade> _families;

        private string _inputtingKeyword;

        /// <summary>
        /// Holds the same facades as _families, boxed as objects in a separate list.
        /// </summary>
        private List<object> _items;

        private int _itemsCount;

        /// <summary>
        /// Cached so that ItemUploadedCallback hands out one delegate instance.
        /// </summary>
        private Action _itemUploadedCallback;

        private string _keyword;

        private int _pageCapacity;

        private ICommand _refreshCommand;

        /// <summary>
        /// Created on first read of RefreshOptions, so RefreshUploading can set its flag even if
        /// nothing was assigned.
        /// </summary>
        private RefreshOptions _refreshOptions;

        /// <summary>
        /// Set when a family load is asked for while another is running; the finally block of
        /// RefreshFamilyCollection clears it and runs one more load.
        /// </summary>
        private bool _rfaListReloadPending;

        private ICommand _searchCommand;

        private CategoryFacade _selectedCategory;

        private string _selectedComponentStatus;

        private string _selectedVersion;

        private bool _showCategoryTree;

        private ICommand _signInCommand;

        private string[] _softwareVersions;

        private SortType _sort;

        private UserEntity _user;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        ///     The components shared to the enterprise space; any sign-in or sign-out reloads the user and
        ///     the space info, as the resource centre does.
        /// </summary>
        public SharedEnterpriseComponentResourceViewModel()
        {
            SpaceId = SpaceEntityMixin.SharedComponentsSpaceId;
            Name = "SharedComponents";
            SortMethods = new[] { SortType.CreatedTimeDescending };
            // Keyed by user id string; each entry is the full category list last fetched for that
            // user by FetchCategoryCollection.
            CategoryCollections = new ConcurrentDictionary<string, List<ICategory>>();
            _sort = SortType.CreatedTimeDescending;
            // Pages are numbered from 1, and every filter change puts the list back on page 1.
            _currentPage = 1;
            _pageCapacity = 30;
            UserService.UserStatusChanged += OnUserStatusChanged;
            // RefreshEnterpriseSpaceInfo is async void, so the constructor returns before any
            // request completes; until then User and EnterpriseSpaceInfo are null and IsLoggedIn
            // is false.
            RefreshEnterpriseSpaceInfo();
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        ///     清除筛选条件
        /// </summary>
        public ICommand ClearFiltrationCommand => _clearFiltrationCommand ??
            (_clearFiltrationCommand = new DelegateCommand(parameter =>
            {
                // All resets run while firing is held, so none of these setters start a load. The
                // nested ProceedWithHoldingFire calls inside the Keyword and status setters see
                // the flag already set and leave it set.
                ProceedWithHoldingFire(() =>
                {
                    CurrentPage = 1;
                    SelectedVersion = null;
                    SelectedCategory = CurrentRootCategory;
                    Keyword = InputtingKeyword = string.Empty;
                    Sort = SortType.CreatedTimeDescending;
                    SelectedComponentStatus = null;
                });
                // Passing "Keyword" copies Keyword back into InputtingKeyword and makes
                // OnFilterChanged recount the categories before it loads the families, so a single
                // reload covers every reset above.
                FireOnFilterChanged("Keyword");
            }));

        /// <summary>
        ///     单击某个构建树中的构建分类
        /// </summary>
        public ICommand ClickCategoryCommand => _clickCategoryCommand ??
            (_clickCategoryCommand = new DelegateCommand(parameter =>
            {
                // Anything that is not an ICategory, null included, is ignored.
                if (!(parameter is ICategory category))
                    return;
                // The page reset is held so that it does not load by itself; the SelectedCategory
                // assignment below fires the one reload. If FindCategory finds nothing, the setter
                // falls back to CurrentRootCategory.
                ProceedWithHoldingFire(() => { CurrentPage = 1; });
                // FindCategory searches the whole tree, so a click on any level selects that node.
                SelectedCategory = FindCategory(category.Id, CurrentRootCategory);
            }));

        /// <summary>
        /// The null entry means no status filter; ClearFiltrationCommand sets
        /// SelectedComponentStatus back to null. The chosen string goes into the Status field of
        /// both request criteria.
        /// </summary>
        public string[] ComponentStatus => _componentStatus ??
            (_componentStatus = new[]
            {
                null, "TOBE_RELEASED", "PROCESSING", "PROCESSED_FAILED"
            });

        /// <summary>
        ///     当前构件树
        /// </summary>
        public List<CategoryFacade> CurrentCategoryTree
        {
            get { return _currentCategoryTree; }
            set
            {
                _currentCategoryTree = value;
                OnPropertyChanged("CurrentCategoryTree");
                OnPropertyChanged("HasSubCategory");
            }
        }

        /// <summary>
        ///     当前页码
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                OnPropertyChanged("CurrentPage");
                // "CurrentPage" matches neither branch of OnFilterChanged, so a page change only
                // reloads the families. That is why other setters wrap their page reset in
                // ProceedWithHoldingFire: without it the reset would start a family load of its
                // own before the filter itself fires.
                FireOnFilterChanged("CurrentPage");
            }
        }

        /// <summary>
        ///     当前构件树根节点
        /// </summary>
        public CategoryFacade CurrentRootCategory
        {
            get { return _currentRootCategory; }
            set
            {
                _currentRootCategory = value;
                OnPropertyChanged("CurrentRootCategory");
            }
        }

        /// <summary>
        ///     企业空间信息
        /// </summary>
        public IEnterpriseSpaceInfo EnterpriseSpaceInfo
        {
            get { return _enterpriseSpaceInfo; }
            set
            {
                _enterpriseSpaceInfo = value;
                OnPropertyChanged("EnterpriseSpaceInfo");
                // IsOperationsEnabled and HasEnterpriseSpace are computed from this value, so
                // their bindings are notified too.
                OnPropertyChanged("IsOperationsEnabled");
                OnPropertyChanged("HasEnterpriseSpace");
                // The filters are reset and reloaded only when the bound view is visible.
                // Otherwise the info is just stored. Unlike ClearFiltrationCommand, this path
                // keeps the version and status filters.
                if (View is SharedEnterpriseComponentResourceView view &&
                    view.Visibility == Visibility.Visible)
                {
                    ViewService.CloseDetail();
                    ProceedWithHoldingFire(() =>
                    {
                        CurrentPage = 1;
                        SelectedCategory = CurrentRootCategory;
                        Keyword = InputtingKeyword = string.Empty;
                        Sort = SortType.CreatedTimeDescending;
                    });
                    // The "EnterpriseSpaceInfo" name makes OnFilterChanged rebuild the whole tree
                    // through ResumeCategoryTree instead of only recounting.
                    FireOnFilterChanged("EnterpriseSpaceInfo");
                }
            }
        }

        /// <summary>
        /// 家族目录
        /// </summary>
        public List<ResourceEntityFacade> Families
        {
            get { return _families; }
            set
            {
                _families = value;
                // Every incoming family is made visible. A null list passes through the
                // null-conditional and leaves FamilyCount at 0 and HasNoFamily true.
                Families?.ForEach(family =>
                {
                    if (!family.Show)
                    {
                        family.Show = true;
                    }
                });
                OnPropertyChanged("Families");
                OnPropertyChanged("FamilyCount");
                OnPropertyChanged("HasNoFamily");
            }
        }

        public int FamilyCount => Families?.Count ?? 0;
        /// <summary>
        /// True only for a non-null info whose EnterpriseSpaceId is non-null and valid; each load
        /// path checks it before making a request.
        /// </summary>
        public bool HasEnterpriseSpace => EnterpriseSpaceInfo?.EnterpriseSpaceId?.IsValid == true;

        public bool HasNoFamily => !(Families?.Any() ?? false);

        /// <summary>
        /// False when there is no root, the root has no children list, or the list is empty.
        /// </summary>
        public bool HasSubCategory => CurrentRootCategory?.Children?.Any() == true;

        /// <summary>
        ///     用户正在输入的关键字
        /// </summary>
        public string InputtingKeyword
        {
            get { return _inputtingKeyword; }
            set
            {
                _inputtingKeyword = value;
                OnPropertyChanged("InputtingKeyword");
            }
        }

        /// <summary>
        /// Bindings are told of changes by the handler that OnInitialized adds to
        /// LoadingStatusChanged.
        /// </summary>
        public bool IsAnythingLoading => LoadingService.Service.Loading;

        /// <summary>
        ///     管理员账号或者其子账号
        /// </summary>
        public bool IsEnterpriseAccountOrSubAccount => User != null &&
            (User.AccountType == AccountType.Enterprise || User.AccountType == AccountType.SubOrganization);

        public bool IsLoggedIn => User != null && User.UserType == UserType.LoggedIn;

        public bool IsOperationsEnabled
        {
            get
            {
                // An ExpDate that is empty or does not parse disables operations, as does an
                // expiry equal to the local now. The value is read again only when a change
                // notification is raised for it, which the EnterpriseSpaceInfo setter does.
                return EnterpriseSpaceInfo != null &&
                    DateTime.TryParse(EnterpriseSpaceInfo.ExpDate, out var expDate) &&
                    (expDate - DateTime.Now > TimeSpan.Zero);
            }
        }

        /// <summary>
        ///     构件目录
        /// </summary>
        public List<object> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                OnPropertyChanged("Items");
            }
        }

        /// <summary>
        ///     构件个数
        /// </summary>
        public int ItemsCount
        {
            get { return _itemsCount; }
            set
            {
                _itemsCount = value;
                OnPropertyChanged("ItemsCount");
            }
        }

        /// <summary>
        /// Invoking the returned delegate runs RefreshUploading.
        /// </summary>
        public Action ItemUploadedCallback => _itemUploadedCallback ?? (_itemUploadedCallback = RefreshUploading);

        /// <summary>
        ///     搜索关键字
        /// </summary>
        public string Keyword
        {
            get { return _keyword; }
            set
            {
                _keyword = value;
                // The page reset is held so that only the Keyword change fires. The setter has no
                // equality check, so assigning the same keyword again still reloads.
                ProceedWithHoldingFire(() => { CurrentPage = 1; });
                FireOnFilterChanged("Keyword");
                OnPropertyChanged("Keyword");
            }
        }

        /// <summary>
        ///     视图名称
        /// </summary>
        public override string Name { get; }

        /// <summary>
        ///     每页显示构件的个数
        /// </summary>
        public int PageCapacity
        {
            get { return _pageCapacity; }
            set
            {
                _pageCapacity = value;
                ProceedWithHoldingFire(() => { CurrentPage = 1; });
                OnPropertyChanged("PageCapacity");
                // "PageCapacity" reaches only the family load in OnFilterChanged; the category
                // counts are not recounted.
                FireOnFilterChanged("PageCapacity");
            }
        }

        /// <summary>
        ///     刷新构件树
        /// </summary>
        public ICommand RefreshCommand => _refreshCommand ??
            (_refreshCommand = new DelegateCommand(async parameter =>
            {
                // Runs in order: the category counts are brought up to date before the families
                // for the selected category are requested.
                await RefreshCategoryCollection();
                await RefreshFamilyCollection();
            }));

        /// <summary>
        ///     刷新选项
        /// </summary>
        public RefreshOptions RefreshOptions
        {
            get { return _refreshOptions ?? (_refreshOptions = new RefreshOptions()); }
            set
            {
                _refreshOptions = value;
                OnPropertyChanged("RefreshOptions");
            }
        }

        /// <summary>
        ///     搜索构件
        /// </summary>
        public ICommand SearchCommand => _searchCommand ??
            (_searchCommand = new DelegateCommand(parameter =>
            {
                // The page and sort resets are held; the Keyword assignment then fires the one
                // reload. Because that setter always fires, searching with an unchanged keyword
                // still refreshes.
                ProceedWithHoldingFire(() =>
                {
                    CurrentPage = 1;
                    Sort = SortType.CreatedTimeDescending;
                });
                Keyword = InputtingKeyword;
            }, parameter => !IsLoading));

        /// <summary>
        ///     选中的构建分类
        /// </summary>
        public CategoryFacade SelectedCategory
        {
            get { return _selectedCategory; }
            set
            {
                var previousCategory = _selectedCategory;
                // A null value falls back to the root, so SelectedCategory is null only when no
                // tree is loaded.
                _selectedCategory = value ?? CurrentRootCategory;
                // The event fires when the category differs from the previous one or is not yet
                // marked selected: a picked node's ancestors stay selected, so 全部 must still reload.
                if (_selectedCategory != null && (!_selectedCategory.IsSelected || !Equals(_selectedCategory, previousCategory)))
                {
                    // The node is marked selected before firing, so assigning the same selected
                    // node again does not reload.
                    _selectedCategory.IsSelected = true;
                    FireOnFilterChanged("SelectedCategory");
                }
                OnPropertyChanged("SelectedCategory");
            }
        }

        public string SelectedComponentStatus
        {
            get { return _selectedComponentStatus; }
            set
            {
                _selectedComponentStatus = value;
                ProceedWithHoldingFire(() => { CurrentPage = 1; });
                OnPropertyChanged("SelectedComponentStatus");
                // Status is one of the names for which OnFilterChanged recounts the categories
                // before loading the families.
                FireOnFilterChanged("SelectedComponentStatus");
            }
        }

        /// <summary>
        ///     筛选过滤的软件版本
        /// </summary>
        public string SelectedVersion
        {
            get { return _selectedVersion; }
            set
            {
                _selectedVersion = value;
                ProceedWithHoldingFire(() =>
                {
                    CurrentPage = 1;
                });
                OnPropertyChanged("SelectedVersion");
                // Like status, a version change recounts the categories and then reloads the
                // families.
                FireOnFilterChanged("SelectedVersion");
            }
        }

        public bool ShowCategoryTree
        {
            get { return _showCategoryTree; }
            set
            {
                // RefreshFamilyCollection sets this to true at the start of each load that passes
                // its checks.
                _showCategoryTree = value;
                OnPropertyChanged("ShowCategoryTree");
            }
        }

        /// <summary>
        /// Stays null until OnInitialized has finished its partition request, then is announced
        /// with a property change.
        /// </summary>
        public ICommand ShowSelectingComponentsDialogCommand { get; private set; }

        /// <summary>
        ///     提示登录
        /// </summary>
        public ICommand SignInCommand => _signInCommand ??
            (_signInCommand = new DelegateCommand(parameter =>
            {
                try
                {
                    ViewService.ShowEnterpriseLoginDialog();
                }
                catch (Exception ex)
                {
                    // Failures while opening the login dialog are passed to Error instead of
                    // leaving the command.
                    Error(ex);
                }
            }));

        /// <summary>
        /// The null entry means no version filter. The value is sent as PlatformVersion for
        /// categories and as Version for content.
        /// </summary>
        public string[] SoftwareVersions => _softwareVersions ??
            (_softwareVersions = new[]
            {
                null, "2014", "2015", "2016", "2017", "2018", "2019", "2020", "2021"
            });

        /// <summary>
        ///     当前的构件排序方式
        /// </summary>
        public SortType Sort
        {
            get { return _sort; }
            set
            {
                _sort = value;
                OnPropertyChanged("Sort");
                FireOnFilterChanged("Sort");
            }
        }

        /// <summary>
        /// Only one sort option is offered.
        /// </summary>
        public SortType[] SortMethods { get; }

        /// <summary>
        ///     企业空间ID
        /// </summary>
        public EntityId SpaceId { get; }

        /// <summary>
        ///     当前用户
        /// </summary>
        public UserEntity User
        {
            get { return _user; }
            set
            {
                _user = value;
                OnPropertyChanged("User");
                OnPropertyChanged("UserId");
                OnPropertyChanged("IsLoggedIn");
                // IsLoggedIn, IsEnterpriseAccountOrSubAccount and UserId are all read from User,
                // so their bindings are notified with it.
                OnPropertyChanged("IsEnterpriseAccountOrSubAccount");
            }
        }

        /// <summary>
        ///     当前用户ID
        /// </summary>
        public string UserId => User?.Id?.ToString();

        /// <summary>
        /// Resolved from Container on each access, as are the other service properties below.
        /// </summary>
        public IUserService UserService => Container.GetService<IUserService>();

        #endregion Public Properties

        #region Protected Properties

        /// <summary>
        /// While true, FireOnFilterChanged ignores filter changes. HoldFire and
        /// ProceedWithHoldingFire set it.
        /// </summary>
        protected bool IsHoldingFire { get; set; }

        protected IRuntime Runtime => Container.GetService<IRuntime>();

        #endregion Protected Properties

        #region Private Properties

        private ConcurrentDictionary<string, List<ICategory>> CategoryCollections { get; }

        private ICategoryService CategoryService => Container.GetService<ICategoryService>();

        /// <summary>
        /// Makes an overlapping FetchCategoryCollection return null at once. ResumeCategoryTree
        /// treats that null as no tree and clears it.
        /// </summary>
        private bool CategoryTreeLoading { get; set; }

        private IContentService ContentService => Container.GetService<IContentService>();

        private IEnterpriseSpaceService EnterpriseSpaceService => Container.GetService<IEnterpriseSpaceService>();

        /// <summary>
        /// Highest RequestSequence seen for category fetches; a lower one is dropped. For example,
        /// if requests 5 and 6 are in flight and 6 returns first, the late 5 is ignored. An equal
        /// sequence passes.
        /// </summary>
        private int LastCategoryRequestSequence { get; set; }

        /// <summary>
        /// Same rule as LastCategoryRequestSequence, applied to family list responses.
        /// </summary>
        private int LastFamilyCollectionRequestSequence { get; set; }

        /// <summary>
        /// The first partition of the space, set in OnInitialized; null before that or when the
        /// list fails or is empty.
        /// </summary>
        private EntityId PartitionId { get; set; }

        private IPartitionService PartitionService => Container.GetService<IPartitionService>();

        private bool RfaListLoading { get; set; }

        private Dictionary<SortType, string> SortFields { get; }

        private Dictionary<SortType, string> SortOrders { get; }

        private IViewService ViewService => Container.GetService<IViewService>();

        #endregion Private Properties

        #region Public Methods

        /// <summary>
        /// Async void: the caller gets control back at the first await. The categories are
        /// recounted before the families are loaded.
        /// </summary>
        public override async void Refresh(bool force = true)
        {
            await RefreshCategoryCollection();
            await RefreshFamilyCollection();
        }

        public override void RefreshToFirstPage()
        {
            // The lambda has a block body and is not async, so the Action overload is used. The
            // page reset is held, and Refresh does the single reload.
            HoldFire(() =>
            {
                CurrentPage = 1;
            });
            Refresh();
        }

        public override async void OnInitialized()
        {
            // Each run of OnInitialized adds another handler; each one re-raises
            // IsAnythingLoading.
            LoadingService.Service.LoadingStatusChanged += (o, e) => { OnPropertyChanged("IsAnythingLoading"); };
            var partitionListResult = await PartitionService.ListAll(SpaceId);
            // Null when the request fails or returns no partitions. ListAllResource then receives
            // that null.
            PartitionId = partitionListResult.Data?.FirstOrDefault()?.Id;
            ShowSelectingComponentsDialogCommand = new DelegateCommand(parameter =>
            {
                SelectingSharedComponentsView.Get().ShowDialog();
            });
            // Made after the await, when the view is already bound: the upload button learns of it.
            OnPropertyChanged("ShowSelectingComponentsDialogCommand");
        }

        /// <summary>
        /// The flag is set around the command. An exception thrown synchronously by Execute is
        /// logged, and the flag is still cleared.
        /// </summary>
        public void RefreshUploading()
        {
            RefreshOptions.IsRefreshingUploadingDir = true;
            try
            {
                RefreshCommand.Execute(null);
            }
            catch (Exception exception)
            {
                Error($"error on refreshing uploading dir. {exception}");
            }
            RefreshOptions.IsRefreshingUploadingDir = false;
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// The flag is cleared after the handler even if it throws, because the exception is caught
        /// and logged. Unlike ProceedWithHoldingFire, it always ends at false, so calling it inside
        /// another hold ends that outer hold too.
        /// </summary>
        protected async Task HoldFire([NotNull] Func<Task> handler)
        {
            IsHoldingFire = true;
            try
            {
                await handler();
            }
            catch (Exception ex)
            {
                Error(ex);
            }
            IsHoldingFire = false;
        }

        /// <summary>
        /// Same as the async overload: the flag always ends at false, and a handler exception is
        /// logged rather than rethrown.
        /// </summary>
        protected void HoldFire([NotNull] Action handler)
        {
            IsHoldingFire = true;
            try
            {
                handler();
            }
            catch (Exception ex)
            {
                Error(ex);
            }
            IsHoldingFire = false;
        }

        /// <summary>
        /// The name decides the work. "Keyword" syncs the text box. "EnterpriseSpaceInfo" rebuilds
        /// the tree. Keyword, category, version and status recount the categories. Every name,
        /// including page, sort and capacity, then loads the families.
        /// </summary>
        protected async void OnFilterChanged(string filterName)
        {
            if (filterName == "Keyword")
            {
                InputtingKeyword = Keyword;
            }
            if (filterName == nameof(EnterpriseSpaceInfo))
            {
                await ResumeCategoryTree();
                OnPropertyChanged("HasSubCategory");
            }
            else if (filterName == "Keyword" || filterName == "SelectedCategory" || filterName == "SelectedVersion" ||
                     filterName == "SelectedComponentStatus")
            {
                await RefreshCategoryCollection();
                OnPropertyChanged("HasSubCategory");
            }
            await RefreshFamilyCollection();
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Returns null when a guard fails, a load is already running, the response is stale, the
        /// request fails or throws. Otherwise the result is cached for the user and returned. The
        /// finally block resets both flags and re-evaluates SearchCommand.
        /// </summary>
        private async Task<List<ICategory>> FetchCategoryCollection()
        {
            if (!IsLoggedIn ||
                !IsEnterpriseAccountOrSubAccount ||
                !HasEnterpriseSpace)
                return null;
            if (string.IsNullOrWhiteSpace(UserId))
                return null;
            if (CategoryTreeLoading)
                return null;
            CategoryTreeLoading = true;
            IsLoading = true;
            try
            {
                var criteria = new ListCategoryCriteriaEntity
                {
                    Keyword = Keyword,
                    PlatformVersion = SelectedVersion,
                    UploadUserId = User?.Id,
                    Status = SelectedComponentStatus
                };
                var categoryTreeResult = await CategoryService.GetCategories(SpaceId, criteria);
                if (categoryTreeResult.RequestSequence < LastCategoryRequestSequence)
                    return null;
                LastCategoryRequestSequence = categoryTreeResult.RequestSequence;
                if (categoryTreeResult.Result != Result.Succeed)
                    return null;
                var categories = categoryTreeResult.Data;
                // Replaces any earlier list for this user, so the cache always holds the latest
                // successful fetch.
                CategoryCollections.AddOrUpdate(UserId, k => categories, (k, oldCategories) => categories);
                return categories;
            }
            catch (Exception exception)
            {
                Error(exception);
                return null;
            }
            finally
            {
                IsLoading = false;
                CategoryTreeLoading = false;
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Depth-first, and the lazy Select stops at the first match. Take root A with children B
        /// and C, where C has child D. A search for D misses A, gets null from B because B has no
        /// children, then finds D under C.
        /// </summary>
        private CategoryFacade FindCategory(EntityId categoryId, CategoryFacade rootCategory)
        {
            if (categoryId == null || !categoryId.IsValid)
                return null;
            if (rootCategory == null)
                return null;
            // The root and every level below it are searched.
            if (categoryId == rootCategory.CategoryId)
                return rootCategory;
            return rootCategory.Children?.Select(category => FindCategory(categoryId, category)).FirstOrDefault(found => found != null);
        }

        /// <summary>
        /// Only lets a change through when no hold is active.
        /// </summary>
        private void FireOnFilterChanged(string filterName)
        {
            if (IsHoldingFire)
                return;
            OnFilterChanged(filterName);
        }

        /// <summary>
        /// If a hold is already active, the flag is left set, so a nested call does not end the
        /// outer hold.
        /// </summary>
        private void ProceedWithHoldingFire(Action action)
        {
            if (IsHoldingFire)
            {
                action?.Invoke();
            }
            else
            {
                IsHoldingFire = true;
                action?.Invoke();
                IsHoldingFire = false;
            }
        }

        private void RaiseCanExecuteChanged()
        {
            // SearchCommand can run only while IsLoading is false, so it is re-evaluated after
            // each load changes IsLoading.
            RaiseCanExecuteChanged(SearchCommand);
        }

        /// <summary>
        /// Builds the tree if needed, then requests the filtered list and writes FilteredCount on
        /// the cached categories by matching Id. A category missing from the filtered result gets
        /// 0. Cached A, B and C, with a result of A at 4 and C at 1, give A 4, B 0 and C 1.
        /// </summary>
        private async Task RefreshCategoryCollection()
        {
            try
            {
                if (!IsLoggedIn ||
                    !IsEnterpriseAccountOrSubAccount ||
                    !HasEnterpriseSpace)
                {
                    CurrentCategoryTree = null;
                    CurrentRootCategory = null;
                    SelectedCategory = null;
                    return;
                }
                if (string.IsNullOrWhiteSpace(UserId))
                {
                    CurrentCategoryTree = null;
                    CurrentRootCategory = null;
                    SelectedCategory = null;
                    return;
                }
                // The tree is rebuilt when this user has no cached list or no tree is shown.
                if (!CategoryCollections.ContainsKey(UserId) || CurrentCategoryTree == null)
                {
                    await ResumeCategoryTree();
                }
                // Reached with no cache when the fetch inside ResumeCategoryTree returned null.
                if (!CategoryCollections.TryGetValue(UserId, out var categories))
                {
                    CurrentCategoryTree = null;
                    CurrentRootCategory = null;
                    SelectedCategory = null;
                    return;
                }
                var criteria = new ListCategoryCriteriaEntity
                {
                    Keyword = Keyword,
                    PlatformVersion = SelectedVersion,
                    UploadUserId = User?.Id,
                    Status = SelectedComponentStatus
                };
                var categoryTreeResult = await CategoryService.GetCategories(SpaceId, criteria);
                // This request does not check the request sequence; any failed result clears the
                // tree.
                if (categoryTreeResult.Result != Result.Succeed)
                {
                    CurrentCategoryTree = null;
                    CurrentRootCategory = null;
                    SelectedCategory = null;
                    return;
                }
                var updatedCategories = categoryTreeResult.Data;
                categories?.ForEach(category =>
                {
                    var updatedCategory = updatedCategories?.FirstOrDefault(c => c.Id == category.Id);
                    if (updatedCategory != null)
                    {
                        category.FilteredCount = updatedCategory.TotalCount;
                    }
                    else
                    {
                        category.FilteredCount = 0;
                    }
                });
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        private async void RefreshEnterpriseSpaceInfo()
        {
            var userResult = await UserService.GetUser();
            // A failed user request leaves User null, which makes IsLoggedIn false.
            User = userResult.Result == Result.Succeed ? userResult.Data : null;
            if (!IsLoggedIn || !IsEnterpriseAccountOrSubAccount)
            {
                // Assigning null goes through the setter, which resets the filters and reloads
                // when the view is visible; the load paths then clear the lists.
                EnterpriseSpaceInfo = null;
                return;
            }
            var enterpriseSpaceInfo = await EnterpriseSpaceService.GetEnterpriseSpaceInfoByUserId(User?.Id?.ToString());
            if (enterpriseSpaceInfo.Result != Result.Succeed)
            {
                EnterpriseSpaceInfo = null;
                return;
            }
            EnterpriseSpaceInfo = enterpriseSpaceInfo.Data;
        }

        private async Task RefreshFamilyCollection()
        {
            if (!IsLoggedIn ||
                !IsEnterpriseAccountOrSubAccount ||
                !HasEnterpriseSpace)
            {
                Families = null;
                ItemsCount = 0;
                Items = null;
                return;
            }
            // A load already in flight causes this call to return. The reload is queued and
            // runs once that load has finished, so filter changes made meanwhile are applied.
            if (RfaListLoading)
            {
                _rfaListReloadPending = true;
                return;
            }
            RfaListLoading = true;
            IsLoading = true;
            // Shows the tree column once a family load has passed the account and space checks.
            ShowCategoryTree = true;
            try
            {
                var criteria = new ListContentCriteriaEntity
                {
                    CategoryId = SelectedCategory?.CategoryId,
                    UploadUserId = User?.Id,
                    Keyword = Keyword,
                    Page = CurrentPage,
                    PageCapacity = PageCapacity,
                    Status = SelectedComponentStatus,
                    Version = SelectedVersion
                };
                var rfaCollectionResult =
                    await ContentService.ListAllResource(SpaceId, PartitionId, criteria);
                if (rfaCollectionResult.RequestSequence < LastFamilyCollectionRequestSequence)
                    return;
                LastFamilyCollectionRequestSequence = rfaCollectionResult.RequestSequence;
                if (rfaCollectionResult.Result != Result.Succeed)
                {
                    Families = null;
                    ItemsCount = 0;
                    Items = null;
                    return;
                }
                try
                {
                    // Each content item is wrapped in a facade that holds this view model. Items
                    // receives the same facades as objects, in a new list.
                    Families = rfaCollectionResult.Data.Select(content => new ResourceEntityFacade(content, this)).ToList();
                    // ItemsCount is taken from Data.TotalCount, while Families holds only the rows
                    // returned for this page.
                    ItemsCount = rfaCollectionResult.Data.TotalCount;
                    var sourceItems = Families.Select(family => (object)family).ToList();
                    Items = sourceItems.ToList();
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
            finally
            {
                IsLoading = false;
                RfaListLoading = false;
                RaiseCanExecuteChanged();
                if (_rfaListReloadPending)
                {
                    _rfaListReloadPending = false;
                    // The rerun reads the filters as they are now, so changes made during the
                    // previous load take effect.
                    await RefreshFamilyCollection();
                }
            }
        }

        /// <summary>
        /// Reloads the user, then clears the root's IsSelected before assigning it. The setter
        /// therefore sees an unselected node, fires a SelectedCategory change and reloads from the
        /// root.
        /// </summary>
        private async void RefreshSelectedCategory()
        {
            var userResult = await UserService.GetUser();
            User = userResult.Result == Result.Succeed ? userResult.Data : null;
            if (!IsLoggedIn || !IsEnterpriseAccountOrSubAccount)
            {
                return;
            }
            if (CurrentRootCategory != null)
            {
                CurrentRootCategory.IsSelected = false;
                SelectedCategory = CurrentRootCategory;
            }
        }

        /// <summary>
        /// Fetches the categories. The first one with a null or invalid ParentId becomes the only
        /// root of a new one-node tree, which is selected and expanded; with no such category the
        /// tree is cleared.
        /// </summary>
        private async Task ResumeCategoryTree()
        {
            var categories = await FetchCategoryCollection();
            var firstRootCategory = categories?.FirstOrDefault(category => category.ParentId == null || !category.ParentId.IsValid);
            if (firstRootCategory == null)
            {
                CurrentCategoryTree = null;
                CurrentRootCategory = null;
                SelectedCategory = null;
                return;
            }
            // The renamed object is also the one held in CategoryCollections, so the cached entry
            // carries the new name.
            firstRootCategory.Name = "全部构件";
            CurrentRootCategory = new EnterpriseCategoryFacade(firstRootCategory, this, ClickCategoryCommand);
            CurrentCategoryTree = new List<CategoryFacade> {CurrentRootCategory};
            // This assignment is not held. If the new facade is not yet selected, the setter fires
            // a SelectedCategory change, which recounts the categories and loads the families.
            SelectedCategory = CurrentRootCategory;
            CurrentRootCategory.IsSelected = true;
            CurrentRootCategory.IsExpanded = true;
        }

        #endregion Private Methods

        #region Event Handlers

        /// <summary>
        /// Reloads the user and space info, then reselects the root so the list follows the new
        /// account.
        /// </summary>
        private void OnUserStatusChanged(object o, GeneralEventArgs<UserStatus> e)
        {
            try
            {
                // Raised on a pool thread: both run on the view's thread. Both calls are async void.
                // The try block only catches exceptions thrown before their first await, not
                // failures in the requests.
                TryInvoke(() =>
                {
                    RefreshEnterpriseSpaceInfo();
                    RefreshSelectedCategory();
                });
            }
            catch (Exception exception)
            {
                Error(exception);
            }
        }

        #endregion Event Handlers
    }
}
