/*
 * Serves the enterprise shared-templates space: it keeps the filter state (category, keyword,
 * version, status, page, page size, sort, uploader flag) and loads a category tree and one page of
 * templates through services resolved from the container. Filter setters call FireOnFilterChanged,
 * which runs OnFilterChanged unless IsHoldingFire is set; OnFilterChanged rebuilds the tree or
 * refreshes category counts, then always reloads the template page. ProceedWithHoldingFire and
 * HoldFire let several filters change with reloads suppressed, after which the caller fires one
 * change itself. Sign-in status changes reload the user, the enterprise space info and the
 * selected category. Template and category requests drop responses older than the last request
 * sequence seen.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Authentication;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Services;
using Braletor.Goujianwu.UI.Views.Enterprise;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Events;
using System.Collections.Generic;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.UI.Annotations;

namespace Braletor.Goujianwu.UI.ViewModels.Enterprise
{
    [TargetView(typeof (SharedEnterpriseTempletResourceView))]
    public class SharedEnterpriseTempletResourceViewModel : BaseViewModel, ISpaceViewModel, IRefreshable
    {
        /// <summary>
        /// Command and collection fields are created lazily by their getters, so each getter
        /// returns the same instance on every read.
        /// </summary>
        private ICommand _clearFiltrationCommand;
        private ICommand _clickCategoryCommand;
        private List<CategoryFacade> _currentCategoryTree;
        /// <summary>
        /// One-based page number; the constructor and every filter reset set it back to 1.
        /// </summary>
        private int _currentPage;
        private CategoryFacade _currentRootCategory;
        private IEnterpriseSpaceInfo _enterpriseSpaceInfo;
        private bool _filterUserUploaded;
        private string _inputtingKeyword;
        private List<object> _items;
        private int _itemsCount;
        private Action _itemUploadedCallback;
        private string _keyword;
        private int _pageCapacity;
        private ICommand _refreshCommand;
        private RefreshOptions _refreshOptions;
        /// <summary>
        /// Set when RefreshTemplateCollection is called during a running load, and cleared when the
        /// follow-up load starts in that method's finally block.
        /// </summary>
        private bool _rteReloadPending;
        private ICommand _searchCommand;
        private CategoryFacade _selectedCategory;
        private string _selectedTemplateStatus;
        private string _selectedVersion;
        private bool _showCategoryTree;
        private ICommand _signInCommand;
        private string[] _softwareVersions;
        private SortType _sort;
        private List<ResourceEntityFacade> _templates;
        private string[] _templateStatus;
        private UserEntity _user;

        /// <summary>
        /// The templates shared to the enterprise space; any sign-in or sign-out reloads the user and the
        /// space info, as the resource centre does.
        /// </summary>
        public SharedEnterpriseTempletResourceViewModel()
        {
            // The space id is fixed here and is used in every partition, category and content
            // request this class makes.
            this.SpaceId = SpaceEntityMixin.SharedTemplatesSpaceId;
            this.Name = "SharedTemplates";
            this.SortMethods = new[] { SortType.Latest };
            this.CategoryCollections = new ConcurrentDictionary<string, List<ICategory>>();
            this._sort = SortType.Latest;
            this._currentPage = 1;
            // Thirty templates per page unless PageCapacity is changed.
            this._pageCapacity = 30;
            // Subscribed before the first load. RefreshEnterpriseSpaceInfo is async void, so the
            // constructor returns before the user and space info arrive.
            this.UserService.UserStatusChanged += this.OnSignInOutObserverReceived;
            this.RefreshEnterpriseSpaceInfo();
        }

        public ICommand ClearFiltrationCommand
        {
            get
            {
                // Resets every filter inside one hold so that no setter reloads on its own. The
                // single "Keyword" fire then copies Keyword into InputtingKeyword, refreshes the
                // category counts and reloads the template page once.
                return (this._clearFiltrationCommand ?? (this._clearFiltrationCommand = (ICommand) new DelegateCommand((Action<object>)(parameter =>
                {
                    this.ProceedWithHoldingFire((Action)(() =>
                    {
                        this.CurrentPage = 1;
                        // Selecting the root inside the hold still marks it IsSelected, but its
                        // filter change is suppressed.
                        this.SelectedCategory = this.CurrentRootCategory;
                        this.Keyword = this.InputtingKeyword = string.Empty;
                        this.Sort = SortType.Latest;
                        this.FilterUserUploaded = false;
                        this.SelectedVersion = null;
                        this.SelectedTemplateStatus = null;
                    }));
                    this.FireOnFilterChanged("Keyword");
                }), null)));
            }
        }

        public ICommand ClickCategoryCommand
        {
            get
            {
                return (this._clickCategoryCommand ?? (this._clickCategoryCommand = (ICommand) new DelegateCommand((Action<object>)(parameter =>
                {
                    ICategory category;
                    if ((category = parameter as ICategory) != null)
                    {
                        // The page reset is held so it does not reload on its own; the
                        // SelectedCategory assignment below does the single reload. An id not
                        // found in the tree gives null, and the setter then falls back to the
                        // root.
                        this.ProceedWithHoldingFire((Action)(() => { this.CurrentPage = 1; }));
                        // Clicking the category that is already the selected one fires nothing,
                        // because the setter only fires for one that differs or is not selected.
                        this.SelectedCategory = this.FindCategory(category.Id, this.CurrentRootCategory);
                    }
                }), null)));
            }
        }

        public List<CategoryFacade> CurrentCategoryTree
        {
            get { return this._currentCategoryTree; }
            set
            {
                this._currentCategoryTree = value;
                this.OnPropertyChanged("CurrentCategoryTree");
                // HasSubCategory depends on the root; the tree list and the root are replaced
                // together in ResumeCategoryTree.
                this.OnPropertyChanged("HasSubCategory");
            }
        }

        public int CurrentPage
        {
            get { return this._currentPage; }
            set
            {
                this._currentPage = value;
                this.OnPropertyChanged("CurrentPage");
                // The setter has no equality check, so assigning the same page still reloads
                // unless fire is held. This is why the other setters wrap their page reset in
                // ProceedWithHoldingFire.
                this.FireOnFilterChanged("CurrentPage");
            }
        }

        public CategoryFacade CurrentRootCategory
        {
            get { return this._currentRootCategory; }
            set
            {
                this._currentRootCategory = value;
                this.OnPropertyChanged("CurrentRootCategory");
            }
        }

        public IEnterpriseSpaceInfo EnterpriseSpaceInfo
        {
            get { return this._enterpriseSpaceInfo; }
            set
            {
                this._enterpriseSpaceInfo = value;
                this.OnPropertyChanged("EnterpriseSpaceInfo");
                // IsOperationsEnabled and HasEnterpriseSpace are computed from this value and
                // carry no state of their own.
                this.OnPropertyChanged("IsOperationsEnabled");
                this.OnPropertyChanged("HasEnterpriseSpace");
                // Filters are only reset while the templet resource view is attached and visible.
                // Otherwise just the bound flags change.
                var templetResourceView = this.View as SharedEnterpriseTempletResourceView;
                if (templetResourceView != null && templetResourceView.Visibility == Visibility.Visible)
                {
                    // The open detail is closed before the filters are reset, and the resets are
                    // held. The "EnterpriseSpaceInfo" fire then rebuilds the whole category tree
                    // instead of just refreshing counts.
                    this.ViewService.CloseDetail();
                    this.ProceedWithHoldingFire((Action)(() =>
                    {
                        this.CurrentPage = 1;
                        this.SelectedCategory = this.CurrentRootCategory;
                        this.Keyword = this.InputtingKeyword = string.Empty;
                        this.Sort = SortType.Latest;
                    }));
                    this.FireOnFilterChanged("EnterpriseSpaceInfo");
                }
            }
        }

        public bool FilterUserUploaded
        {
            get { return this._filterUserUploaded; }
            set
            {
                this._filterUserUploaded = value;
                // The page reset is held so that only the FilterUserUploaded fire below reloads.
                this.ProceedWithHoldingFire((Action)(() => { this.CurrentPage = 1; }));
                this.OnPropertyChanged("FilterUserUploaded");
                this.FireOnFilterChanged("FilterUserUploaded");
            }
        }

        public bool HasEnterpriseSpace
        {
            get
            {
                // A null info, a null id or an id that is not valid all give false.
                if (this.EnterpriseSpaceInfo?.EnterpriseSpaceId?.IsValid != true)
                {
                    return false;
                }
                return true;
            }
        }

        public bool HasNoTemplate
        {
            get
            {
                // A null list and an empty list both count as having no template.
                if (this.Templates == null || !this.Templates.Any())
                {
                    return true;
                }
                return false;
            }
        }

        public bool HasSubCategory
        {
            get
            {
                if (this.CurrentRootCategory != null && this.CurrentRootCategory.Children != null)
                {
                    return this.CurrentRootCategory.Children.Any();
                }
                return false;
            }
        }

        public string InputtingKeyword
        {
            get { return this._inputtingKeyword; }
            set
            {
                this._inputtingKeyword = value;
                this.OnPropertyChanged("InputtingKeyword");
            }
        }

        public bool IsAnythingLoading
        {
            get { return LoadingService.Service.Loading; }
        }

        public bool IsEnterpriseAccountOrSubAccount
        {
            get
            {
                if (this.User != null &&
                    (this.User.AccountType == AccountType.EnterpriseAccount ||
                     this.User.AccountType == AccountType.EnterpriseSubAccount))
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsLoggedIn
        {
            get
            {
                // Only a user of type Personal counts as logged in; a non-null user of any other
                // type gives false.
                return (this.User != null && this.User.UserType == UserType.Personal);
            }
        }

        public bool IsOperationsEnabled
        {
            get
            {
                DateTime result;
                // ExpDate is a string parsed with DateTime.TryParse under the current culture. An
                // unparseable value gives false, and so does an expiry equal to now. For example,
                // an expiry one day ahead leaves a positive difference and gives true.
                if (EnterpriseSpaceInfo != null &&
                    DateTime.TryParse(EnterpriseSpaceInfo.ExpDate, out result) && (result - DateTime.Now > TimeSpan.Zero))
                {
                    return true;
                }
                return false;
            }
        }

        public List<object> Items
        {
            get { return this._items; }
            set
            {
                this._items = value;
                this.OnPropertyChanged("Items");
            }
        }

        public int ItemsCount
        {
            get { return this._itemsCount; }
            set
            {
                this._itemsCount = value;
                this.OnPropertyChanged("ItemsCount");
            }
        }

        public Action ItemUploadedCallback
        {
            // Caches the delegate to RefreshUploading, so every read returns the same delegate
            // instance, for example for later unsubscription.
            get { return this._itemUploadedCallback ?? (this._itemUploadedCallback = this.RefreshUploading); }
        }

        public string Keyword
        {
            get { return this._keyword; }
            set
            {
                this._keyword = value;
                // The page reset is held. "Keyword" is then fired once, before the property
                // change, and OnFilterChanged copies the value back into InputtingKeyword.
                this.ProceedWithHoldingFire((Action)(() => { this.CurrentPage = 1; }));
                this.FireOnFilterChanged("Keyword");
                this.OnPropertyChanged("Keyword");
            }
        }

        public override string Name { get; }

        public int PageCapacity
        {
            get { return this._pageCapacity; }
            set
            {
                this._pageCapacity = value;
                // A changed page size starts again at page 1; only the PageCapacity fire reloads.
                this.ProceedWithHoldingFire((Action)(() => { this.CurrentPage = 1; }));
                this.OnPropertyChanged("PageCapacity");
                this.FireOnFilterChanged("PageCapacity");
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                // The categories are refreshed before the templates, the same order as Refresh, so
                // the counts match the filters the page is loaded with.
                return this._refreshCommand ?? (this._refreshCommand = new DelegateCommand((Action<object>) (async parameter =>
                {
                    await this.RefreshCategoryCollection();
                    await this.RefreshTemplateCollection();
                }), null));
            }
        }

        public RefreshOptions RefreshOptions
        {
            // Created on first read, so callers such as RefreshUploading never see null.
            get { return this._refreshOptions ?? (this._refreshOptions = new RefreshOptions()); }
            set
            {
                this._refreshOptions = value;
                this.OnPropertyChanged("RefreshOptions");
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                return this._searchCommand ?? (this._searchCommand = new DelegateCommand((Action<object>)(parameter =>
                {
                    // The page and sort resets are held. The Keyword assignment then reloads once,
                    // even when the typed text equals the current keyword, because the setter has
                    // no equality check.
                    this.ProceedWithHoldingFire((Action)(() =>
                    {
                        this.CurrentPage = 1;
                        this.Sort = SortType.Latest;
                    }));
                    // The search can run only while IsLoading is false. RaiseCanExecuteChanged
                    // after each load lets the button re-enable.
                    this.Keyword = this.InputtingKeyword;
                }), parameter => !this.IsLoading));
            }
        }

        public CategoryFacade SelectedCategory
        {
            get { return this._selectedCategory; }
            set
            {
                // Null falls back to the root. The setter fires for a category that differs from
                // the previous one or is not yet marked selected (a picked node's ancestors stay
                // selected, so 全部 must still reload); reassigning the current one never reloads.
                var previousCategory = this._selectedCategory;
                this._selectedCategory = value ?? this.CurrentRootCategory;
                if (this._selectedCategory != null && (!this._selectedCategory.IsSelected || !Equals(this._selectedCategory, previousCategory)))
                {
                    this._selectedCategory.IsSelected = true;
                    this.FireOnFilterChanged("SelectedCategory");
                }
                // Raised on every assignment, including one that leaves the filter unchanged and
                // so does not reload.
                this.OnPropertyChanged("SelectedCategory");
            }
        }

        public string SelectedTemplateStatus
        {
            get { return this._selectedTemplateStatus; }
            set
            {
                this._selectedTemplateStatus = value;
                // Null is the first entry of TemplateStatus and is the value
                // ClearFiltrationCommand restores. It is passed through unchanged as the status
                // criterion.
                this.ProceedWithHoldingFire((Action)(() => { this.CurrentPage = 1; }));
                this.OnPropertyChanged("SelectedTemplateStatus");
                this.FireOnFilterChanged("SelectedTemplateStatus");
            }
        }

        public string SelectedVersion
        {
            get { return this._selectedVersion; }
            set
            {
                this._selectedVersion = value;
                // Null is the first entry of SoftwareVersions and is the value
                // ClearFiltrationCommand restores. It is passed through unchanged as the version
                // criterion.
                this.ProceedWithHoldingFire((Action)(() => { this.CurrentPage = 1; }));
                this.OnPropertyChanged("SelectedVersion");
                this.FireOnFilterChanged("SelectedVersion");
            }
        }

        public bool ShowCategoryTree
        {
            get { return this._showCategoryTree; }
            set
            {
                this._showCategoryTree = value;
                this.OnPropertyChanged("ShowCategoryTree");
            }
        }

        public ICommand ShowSelectingTempletsDialogCommand { get; private set; }

        public ICommand SignInCommand
        {
            get
            {
                // Errors from showing the login dialog are reported through Error rather than
                // thrown to the binding. The sign-in itself reaches this view model through
                // UserStatusChanged.
                return this._signInCommand ?? (this._signInCommand = new DelegateCommand((Action<object>)(parameter =>
                {
                    try
                    {
                        this.ViewService.ShowEnterpriseLoginDialog(null, null);
                    }
                    catch (Exception ex)
                    {
                        this.Error(ex);
                    }
                }), null));
            }
        }

        public string[] SoftwareVersions
        {
            get
            {
                // The leading null entry lets a list bound to this array offer the value that
                // ClearFiltrationCommand resets to.
                return this._softwareVersions ??
                       (this._softwareVersions = new string[] { null, "2014", "2015", "2016", "2017", "2018", "2019", "2020", "2021" });
            }
        }

        public SortType Sort
        {
            get { return this._sort; }
            set
            {
                this._sort = value;
                this.OnPropertyChanged("Sort");
                // "Sort" matches no branch in OnFilterChanged, so a sort change reloads only the
                // template page and not the category counts.
                this.FireOnFilterChanged("Sort");
            }
        }

        /// <summary>
        /// Latest is the only sort offered, and it is the value every reset restores.
        /// </summary>
        public SortType[] SortMethods { get; }

        public EntityId SpaceId { get; }

        public int TemplateCount
        {
            get
            {
                if (this.Templates == null)
                {
                    return 0;
                }
                return this.Templates.Count;
            }
        }

        public List<ResourceEntityFacade> Templates
        {
            get { return this._templates; }
            set
            {
                this._templates = value;

                // Every facade is forced visible when a new list is assigned; facades that are
                // already shown are left as they are.
                this.Templates?.ForEach(template =>
                {
                    if (!template.Show)
                    {
                        template.Show = true;
                    }
                });

                this.OnPropertyChanged("Templates");
                // TemplateCount and HasNoTemplate are computed from the list, so they are raised
                // together with it.
                this.OnPropertyChanged("TemplateCount");
                this.OnPropertyChanged("HasNoTemplate");
            }
        }

        public string[] TemplateStatus
        {
            get
            {
                // A leading null, as in SoftwareVersions, is the "no status" value that
                // ClearFiltrationCommand restores.
                return this._templateStatus ??
                       (this._templateStatus = new string[] { null, "TOBE_RELEASED", "PROCESSING", "PROCESSED_FAILED"});
            }
        }

        public UserEntity User
        {
            get { return this._user; }
            set
            {
                this._user = value;
                // UserId, IsLoggedIn and IsEnterpriseAccountOrSubAccount are computed from User
                // and have no setters of their own, so they are raised here.
                this.OnPropertyChanged("User");
                this.OnPropertyChanged("UserId");
                this.OnPropertyChanged("IsLoggedIn");
                this.OnPropertyChanged("IsEnterpriseAccountOrSubAccount");
            }
        }

        public string UserId => this.User?.Id?.ToString();

        /// <summary>
        /// The services are resolved from the container on each access and are not cached in
        /// fields.
        /// </summary>
        public IUserService UserService { get { return this.Container.GetService<IUserService>(); } }

        /// <summary>
        /// A shared hold flag read by FireOnFilterChanged. While it is true, filter setters only
        /// store their values and raise property changes.
        /// </summary>
        protected bool IsHoldingFire { get; set; }
        protected IRuntime Runtime { get { return this.Container.GetService<IRuntime>(); } }

        /// <summary>
        /// The last fetched category list for each UserId, replaced on every successful fetch.
        /// RefreshCategoryCollection updates the counts on these same objects.
        /// </summary>
        private ConcurrentDictionary<string, List<ICategory>> CategoryCollections { get; }
        private ICategoryService CategoryService { get { return this.Container.GetService<ICategoryService>(); } }
        private bool CategoryTreeLoading { get; set; }
        private IContentService ContentService { get { return this.Container.GetService<IContentService>(); } }
        private IEnterpriseSpaceService EnterpriseSpaceService { get { return this.Container.GetService<IEnterpriseSpaceService>(); } }
        /// <summary>
        /// The highest response sequence accepted so far. Any response with a lower sequence is
        /// dropped as stale.
        /// </summary>
        private int LastCategoryRequestSequence { get; set; }
        private int LastTemplateCollectionRequestSequence { get; set; }
        /// <summary>
        /// The id of the first partition of the space, stored by OnInitialized; it is null until
        /// then or when the space has no partition.
        /// </summary>
        private EntityId PartitionId { get; set; }
        private IPartitionService PartitionService { get { return this.Container.GetService<IPartitionService>(); } }
        private bool RteListLoading { get; set; }
        private Dictionary<SortType, string> SortFields { get; }
        private Dictionary<SortType, string> SortOrders { get; }
        private IViewService ViewService { get { return this.Container.GetService<IViewService>(); } }

        public override async void Refresh(bool force = true)
        {
            // Categories are refreshed first so the tree's counts are up to date before the page
            // loads.
            await this.RefreshCategoryCollection();
            await this.RefreshTemplateCollection();
        }

        public override void RefreshToFirstPage()
        {
            // The synchronous HoldFire overload is chosen by the cast. It moves to page 1 without
            // a reload, and Refresh then does a single reload.
            this.HoldFire((Action)(() => { this.CurrentPage = 1; }));
            this.Refresh();
        }

        public override async void OnInitialized()
        {
            // Keeps IsAnythingLoading, which reads the global loading service, in step with it
            // through a property change.
            LoadingService.Service.LoadingStatusChanged += (o, e) => { this.OnPropertyChanged("IsAnythingLoading"); };
            var partitionResponse = await this.PartitionService.ListAll(this.SpaceId);
            // Only the first partition is used. A missing response body or an empty list leaves
            // PartitionId null.
            this.PartitionId = partitionResponse.Data?.FirstOrDefault()?.Id;
            this.ShowSelectingTempletsDialogCommand = new DelegateCommand((Action<object>)(parameter =>
            {
                SelectingSharedTempletsView.Get().ShowDialog();
            }), null);
            // Made after the await, when the view is already bound: the upload button learns of it.
            this.OnPropertyChanged("ShowSelectingTempletsDialogCommand");
        }

        public void RefreshUploading()
        {
            // The flag is raised only around the command call, so other code reading
            // RefreshOptions can tell this refresh came from an upload.
            this.RefreshOptions.IsRefreshingUploadingDir = true;
            try
            {
                this.RefreshCommand.Execute(null);
            }
            catch (Exception ex)
            {
                this.Error($"error on refreshing uploading dir. {ex}");
            }
            this.RefreshOptions.IsRefreshingUploadingDir = false;
        }

        /// <summary>
        /// Holds fire while an awaited handler runs, and reports a failure through Error instead of
        /// throwing. Unlike ProceedWithHoldingFire, it clears the flag at the end even when the
        /// flag was already set before the call.
        /// </summary>
        protected async Task HoldFire([NotNull] Func<Task> handler)
        {
            this.IsHoldingFire = true;
            try
            {
                await handler();
            }
            catch (Exception ex)
            {
                this.Error(ex);
            }
            this.IsHoldingFire = false;
        }

        /// <summary>
        /// The same as the async overload, for synchronous handlers; RefreshToFirstPage uses this
        /// one.
        /// </summary>
        protected void HoldFire([NotNull] Action handler)
        {
            this.IsHoldingFire = true;
            try
            {
                handler();
            }
            catch (Exception ex)
            {
                this.Error(ex);
            }
            this.IsHoldingFire = false;
        }

        /// <summary>
        /// Called only through FireOnFilterChanged. "EnterpriseSpaceInfo" refetches and rebuilds
        /// the tree. Keyword, category, version and status changes only refresh the counts, because
        /// they change the criteria of the category request. Page, size, sort and uploader changes
        /// skip the categories. Every path then reloads the template page.
        /// </summary>
        protected async void OnFilterChanged(string filterName)
        {
            if (filterName == "Keyword")
            {
                // Keeps the search box in step when the keyword is set by code, as
                // ClearFiltrationCommand does.
                this.InputtingKeyword = this.Keyword;
            }

            if (filterName == "EnterpriseSpaceInfo")
            {
                await this.ResumeCategoryTree();
                this.OnPropertyChanged("HasSubCategory");
            }
            else if (filterName == "Keyword" || filterName == "SelectedCategory" || filterName == "SelectedVersion" ||
                     filterName == "SelectedTemplateStatus")
            {
                await this.RefreshCategoryCollection();
                this.OnPropertyChanged("HasSubCategory");
            }
            await this.RefreshTemplateCollection();
        }

        private async Task<List<ICategory>> FetchCategoryCollection()
        {
            // Without a personal enterprise user with a valid space, nothing is requested, and the
            // null result makes ResumeCategoryTree clear the tree.
            if (!this.IsLoggedIn || !this.IsEnterpriseAccountOrSubAccount || !this.HasEnterpriseSpace)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(this.UserId))
            {
                return null;
            }

            // A fetch that starts while another is running returns null at once instead of sending
            // a second request.
            if (this.CategoryTreeLoading)
            {
                return null;
            }

            this.CategoryTreeLoading = true;
            // IsLoading disables SearchCommand until the finally block clears it and re-raises
            // CanExecute.
            this.IsLoading = true;

            try
            {
                var response = await this.CategoryService.GetCategories(this.SpaceId,
                    new ListCategoryCriteriaEntity
                    {
                        Keyword = this.Keyword,
                        PlatformVersion = this.SelectedVersion,
                        UploadUserId = User?.Id,
                        Status = this.SelectedTemplateStatus
                    });
                // A response whose sequence is lower than one already accepted is dropped. An
                // equal sequence is accepted.
                if (response.RequestSequence < this.LastCategoryRequestSequence)
                {
                    return null;
                }
                this.LastCategoryRequestSequence = response.RequestSequence;
                if (response.Result != Result.Success)
                {
                    return null;
                }
                var categories = response.Data;
                // The new list replaces any older list for this user, whether or not one was
                // already stored.
                this.CategoryCollections.AddOrUpdate(this.UserId,
                    k => categories,
                    (k, oldCategories) => categories);
                return categories;
            }
            catch (Exception ex)
            {
                this.Error(ex);
                return null;
            }
            finally
            {
                this.IsLoading = false;
                this.CategoryTreeLoading = false;
                // Only SearchCommand's CanExecute depends on IsLoading, so it is re-evaluated
                // after the flag drops.
                this.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Searches the root and every level below it; an unknown id gives null, and SelectedCategory
        /// then falls back to the root.
        /// </summary>
        private CategoryFacade FindCategory(EntityId categoryId, CategoryFacade rootCategory)
        {
            // Searches depth first, in child order, and returns the first match. Because Select is
            // lazy, FirstOrDefault stops at the first subtree that finds the id. For example, with
            // root R and children A (holding A1) and B, looking for A1 checks R, then A, then A1,
            // and never visits B.
            if (categoryId == null || !categoryId.IsValid)
            {
                return null;
            }
            if (rootCategory == null)
            {
                return null;
            }
            if (categoryId == rootCategory.CategoryId)
            {
                return rootCategory;
            }
            var children = rootCategory.Children;
            if (children == null)
            {
                return null;
            }
            return children.Select(category => this.FindCategory(categoryId, category)).FirstOrDefault(found => found != null);
        }

        private void FireOnFilterChanged(string filterName)
        {
            // A suppressed fire is not queued, so any caller that holds fire must fire the change
            // it needs itself afterwards.
            if (this.IsHoldingFire)
            {
                return;
            }
            this.OnFilterChanged(filterName);
        }

        private void ProceedWithHoldingFire(Action action)
        {
            // Inside an outer hold, the action just runs and the outer hold stays in force; only
            // the outermost call clears the flag.
            if (this.IsHoldingFire)
            {
                action?.Invoke();
                return;
            }
            this.IsHoldingFire = true;
            action?.Invoke();
            this.IsHoldingFire = false;
        }

        private void RaiseCanExecuteChanged()
        {
            this.RaiseCanExecuteChanged(this.SearchCommand);
        }

        private async Task RefreshCategoryCollection()
        {
            try
            {
                // Each early exit clears the tree, the root and the selection. SelectedCategory
                // then falls back to the now-null root and fires nothing.
                if (!this.IsLoggedIn || !this.IsEnterpriseAccountOrSubAccount || !this.HasEnterpriseSpace)
                {
                    this.CurrentCategoryTree = null;
                    this.CurrentRootCategory = null;
                    this.SelectedCategory = null;
                    return;
                }
                if (string.IsNullOrWhiteSpace(this.UserId))
                {
                    this.CurrentCategoryTree = null;
                    this.CurrentRootCategory = null;
                    this.SelectedCategory = null;
                    return;
                }
                // The tree is rebuilt when this user has no cached categories or when no tree is
                // shown, for example after signing in as another user.
                if (!this.CategoryCollections.ContainsKey(this.UserId) ||
                    this.CurrentCategoryTree == null)
                {
                    await this.ResumeCategoryTree();
                }
                // The cache can still be empty here if ResumeCategoryTree's fetch failed, was
                // stale or overlapped another fetch.
                if (!this.CategoryCollections.TryGetValue(this.UserId, out var categories))
                {
                    this.CurrentCategoryTree = null;
                    this.CurrentRootCategory = null;
                    this.SelectedCategory = null;
                    return;
                }
                // A second request with the current filters. Its counts are copied onto the cached
                // objects, so the tree keeps its shape while showing filtered counts.
                var response = await this.CategoryService.GetCategories(this.SpaceId,
                    new ListCategoryCriteriaEntity
                    {
                        Keyword = this.Keyword,
                        PlatformVersion = this.SelectedVersion,
                        UploadUserId = User?.Id,
                        Status = this.SelectedTemplateStatus
                    });
                if (response.Result != Result.Success)
                {
                    this.CurrentCategoryTree = null;
                    this.CurrentRootCategory = null;
                    this.SelectedCategory = null;
                    return;
                }
                var updatedCategories = response.Data;
                // A cached category that is matched by Id takes the response's TotalCount; one
                // that is missing gets 0. For example, with A and B cached and only A returned
                // with a TotalCount of 5, A shows 5 and B shows 0.
                categories?.ForEach(category =>
                {
                    var updatedCategory =
                        updatedCategories?.FirstOrDefault(c => c.Id == category.Id);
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
            catch (Exception ex)
            {
                this.Error(ex);
            }
        }

        private async void RefreshEnterpriseSpaceInfo()
        {
            var userResponse = await this.UserService.GetUser();
            // A failed user request is treated as signed out. That clears the space info below,
            // and the setter still notifies and may reset the filters.
            this.User = userResponse.Result == Result.Success ? userResponse.Data : null;
            if (!this.IsLoggedIn || !this.IsEnterpriseAccountOrSubAccount)
            {
                this.EnterpriseSpaceInfo = null;
                return;
            }
            // The space is looked up by the user's id as a string. Assigning the result goes
            // through the EnterpriseSpaceInfo setter, which may reset the filters and rebuild the
            // tree.
            var response = await this.EnterpriseSpaceService.GetEnterpriseSpaceInfoByUserId(this.User?.Id?.ToString());
            if (response.Result != Result.Success)
            {
                this.EnterpriseSpaceInfo = null;
                return;
            }
            this.EnterpriseSpaceInfo = response.Data;
        }

        private async void RefreshSelectedCategory()
        {
            // The user is reloaded here as well, because this runs alongside
            // RefreshEnterpriseSpaceInfo and cannot rely on it having finished.
            var userResponse = await this.UserService.GetUser();
            this.User = userResponse.Result == Result.Success ? userResponse.Data : null;

            if (!this.IsLoggedIn || !this.IsEnterpriseAccountOrSubAccount)
            {
                return;
            }

            if (this.CurrentRootCategory != null)
            {
                // Clearing IsSelected first makes the setter's condition true even when the root
                // is already the selected category. The assignment below therefore always fires
                // "SelectedCategory" and reloads.
                this.CurrentRootCategory.IsSelected = false;
                this.SelectedCategory = this.CurrentRootCategory;
            }
        }

        /// <summary>
        /// Loads one page of templates for the current filters. A call that overlaps a running load
        /// is queued until it ends, and stale responses are ignored by sequence number.
        /// </summary>
        private async Task RefreshTemplateCollection()
        {
            // No request is made without a personal enterprise user who has a space, and the page
            // is cleared instead.
            if (!this.IsLoggedIn || !this.IsEnterpriseAccountOrSubAccount || !this.HasEnterpriseSpace)
            {
                this.Templates = null;
                this.ItemsCount = 0;
                this.Items = null;
                return;
            }
            // A filter change made while a page is loading reloads once that load has finished.
            if (this.RteListLoading)
            {
                this._rteReloadPending = true;
                return;
            }
            this.RteListLoading = true;
            this.IsLoading = true;
            // Set at the start of every load that passes the guards; nothing in this class sets it
            // back to false.
            this.ShowCategoryTree = true;
            try
            {
                // The criteria are read when the load starts, so filter changes made during the
                // load reach the server only through the pending reload.
                var criteria = new ListContentCriteriaEntity
                {
                    CategoryId = this.SelectedCategory?.CategoryId,
                    Keyword = this.Keyword,
                    Page = this.CurrentPage,
                    PageCapacity = this.PageCapacity,
                    Status = SelectedTemplateStatus,
                    Version = this.SelectedVersion,
                    UploadUserId = this.User?.Id
                };
                // Whatever PartitionId holds is passed on, including null before OnInitialized has
                // stored it.
                var response = await this.ContentService.ListAllResource(
                    this.SpaceId,
                    this.PartitionId,
                    criteria);
                // A stale response returns here, but the finally block still runs, so the loading
                // flags are cleared and a pending reload still starts.
                if (response.RequestSequence < this.LastTemplateCollectionRequestSequence)
                {
                    return;
                }
                this.LastTemplateCollectionRequestSequence = response.RequestSequence;
                if (response.Result != Result.Success)
                {
                    this.Templates = null;
                    this.ItemsCount = 0;
                    this.Items = null;
                    return;
                }
                try
                {
                    // Each content item is wrapped in a facade that holds this view model. The
                    // Templates setter then marks each one visible and raises the count
                    // properties.
                    this.Templates = response.Data
                        .Select(content => new ResourceEntityFacade(content, this)).ToList();
                    // ItemsCount comes from the response's TotalCount, whereas TemplateCount is
                    // the number of entries in this page's list.
                    this.ItemsCount = response.Data.TotalCount;
                    var items = this.Templates
                        .Select(template => (object)template).ToList();
                    this.Items = items.ToList();
                }
                catch (Exception ex)
                {
                    this.Error(ex);
                }
            }
            catch (Exception ex)
            {
                this.Error(ex);
            }
            finally
            {
                this.IsLoading = false;
                this.RteListLoading = false;
                this.RaiseCanExecuteChanged();
                // Only one reload follows, however many calls arrived during the load. For
                // example, three filter changes during a load lead to one more load that uses the
                // latest filters.
                if (this._rteReloadPending)
                {
                    this._rteReloadPending = false;
                    await this.RefreshTemplateCollection();
                }
            }
        }

        private async Task ResumeCategoryTree()
        {
            // A null result, which can come from a failure, an overlapping fetch or the guards in
            // FetchCategoryCollection, leads to the clearing branch below.
            var categoryCollection = await this.FetchCategoryCollection();
            var documentRootCategory =
                categoryCollection?.FirstOrDefault(
                    category => category.ParentId == null || !category.ParentId.IsValid);
            if (documentRootCategory == null)
            {
                this.CurrentCategoryTree = null;
                this.CurrentRootCategory = null;
                this.SelectedCategory = null;
                return;
            }
            // The root's name is overwritten with a fixed display label on the shared ICategory
            // object, which is also the one held in CategoryCollections.
            documentRootCategory.Name = "全部样板";
            // The facade gets ClickCategoryCommand, so clicks anywhere in the tree go through that
            // command. The list holds only the root; children are reached through its Children.
            this.CurrentRootCategory = new EnterpriseCategoryFacade(documentRootCategory, this,
                this.ClickCategoryCommand);
            this.CurrentCategoryTree = new List<CategoryFacade>
            {
                this.CurrentRootCategory
            };
            // Assigned outside any hold, this can fire "SelectedCategory" through the setter.
            // IsSelected and IsExpanded are then set on the root so it shows as chosen and opened.
            this.SelectedCategory = this.CurrentRootCategory;
            this.CurrentRootCategory.IsSelected = true;
            this.CurrentRootCategory.IsExpanded = true;
        }

        #region Event Handler

        /// <summary>
        /// Both calls are async void, so they start one after the other on the view's thread but
        /// run their awaits concurrently. Each one loads the user separately.
        /// </summary>
        private void OnSignInOutObserverReceived(object o, GeneralEventArgs<UserStatus> e)
        {
            try
            {
                // Raised on a pool thread: both run on the view's thread.
                this.TryInvoke(() =>
                {
                    this.RefreshEnterpriseSpaceInfo();
                    this.RefreshSelectedCategory();
                });
            }
            catch (Exception ex)
            {
                this.Error(ex);
            }
        }

        #endregion
    }
}
