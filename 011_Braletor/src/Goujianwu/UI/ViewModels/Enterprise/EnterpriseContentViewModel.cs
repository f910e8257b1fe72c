/*
 * Lists the enterprise's components for a user signed in with an enterprise account or sub-account
 * whose account has an enterprise space. The constructor loads the user and then the space info;
 * the space-info setter calls Refresh, which rebuilds the category tree and then the component
 * list. Filter setters (keyword, category, parametric state, uploaded by me) reset the page to 1
 * and call Reload, which updates the categories before relisting. Page, page size and sort only
 * relist. Every load is gated on the account and the space, and list replies carry a
 * RequestSequence so an older reply cannot overwrite a newer one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Braletor.Goujianwu.Core.AdvancedView;
using Braletor.Goujianwu.Core.Config;
using Braletor.Goujianwu.Core.Entities.Authentication;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Core.Util;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Events;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Views.Enterprise;

namespace Braletor.Goujianwu.UI.ViewModels.Enterprise
{
    /// <summary>
    /// The enterprise's own components ("/enterprise/all"): its category tree, filters (keyword, parametric,
    /// uploaded by me), sort, paging, and the sign-in state the page asks for. Modelled on
    /// EnterpriseTempletViewModel and SharedEnterpriseComponentResourceViewModel, with only what the view shows.
    /// </summary>
    [TargetView(typeof(EnterpriseContentView))]
    public class EnterpriseContentViewModel : BaseViewModel, ISpaceViewModel, IRefreshable
    {
        #region Constructor

        /// <summary>
        /// Any sign-in or sign-out reloads the user and the space info, as the resource centre does.
        /// </summary>
        public EnterpriseContentViewModel()
        {
            // The handler marshals through TryInvoke. Until a view is attached, View is null and
            // the reload runs on the raising thread.
            UserService.UserStatusChanged += OnUserStatusChanged;
            // This is async void and not awaited, so the constructor returns before the user is
            // known. The page fills in once EnterpriseSpaceInfo is assigned.
            RefreshEnterpriseSpaceInfo();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Resets the backing fields rather than the setters. Going through the setters would start
        /// four Reloads (category, keyword, parametric, uploaded) and two extra list refreshes
        /// (page, sort); here each property is notified once and a single Reload runs.
        /// </summary>
        public ICommand ClearFiltrationCommand => _clearFiltrationCommand ?? (_clearFiltrationCommand = new DelegateCommand(parameter =>
        {
            _currentPage = 1;
            // Falls back to the root. While no tree is loaded, the root is null and the list
            // request carries no category.
            _selectedCategory = CurrentRootCategory;
            if (_selectedCategory != null)
            {
                _selectedCategory.IsSelected = true;
            }
            _keyword = InputtingKeyword = string.Empty;
            _sort = SortType.Default;
            _selectedParametricState = null;
            _filterUserUploaded = false;
            OnPropertyChanged(nameof(CurrentPage));
            OnPropertyChanged(nameof(SelectedCategory));
            OnPropertyChanged(nameof(Keyword));
            OnPropertyChanged(nameof(Sort));
            OnPropertyChanged(nameof(SelectedParametricState));
            OnPropertyChanged(nameof(FilterUserUploaded));
            Reload();
        }));

        /// <summary>
        /// The clicked category, looked up in the current tree.
        /// </summary>
        public ICommand ClickCategoryCommand => _clickCategoryCommand ?? (_clickCategoryCommand = new DelegateCommand(parameter =>
        {
            // Matches the clicked item's Id against each node's CategoryId, so the selection is
            // the instance in the current tree. When no node matches, the result is null and the
            // SelectedCategory setter turns it into the root.
            if (parameter is ICategory category)
            {
                SelectedCategory = FindCategory(category.Id, CurrentRootCategory);
            }
        }));

        /// <summary>
        /// All components, or only those the user uploaded.
        /// </summary>
        public bool[] ComponentSourceStates { get; } = { false, true };

        public List<CategoryFacade> CurrentCategoryTree
        {
            get { return _currentCategoryTree; }
            set
            {
                _currentCategoryTree = value;
                OnPropertyChanged(nameof(CurrentCategoryTree));
            }
        }

        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                OnPropertyChanged(nameof(CurrentPage));
                // Paging only relists and leaves the categories alone.
                RefreshFamilyCollection();
            }
        }

        public CategoryFacade CurrentRootCategory
        {
            get { return _currentRootCategory; }
            private set
            {
                _currentRootCategory = value;
                OnPropertyChanged(nameof(CurrentRootCategory));
            }
        }

        public IEnterpriseSpaceInfo EnterpriseSpaceInfo
        {
            get { return _enterpriseSpaceInfo; }
            set
            {
                _enterpriseSpaceInfo = value;
                OnPropertyChanged(nameof(EnterpriseSpaceInfo));
                OnPropertyChanged(nameof(HasEnterpriseSpace));
                OnPropertyChanged(nameof(NeedsEnterpriseSpace));
                // Any assignment, including null, triggers a full refresh. With no space, the
                // gates in RefreshCategoryTree and RefreshFamilyCollectionAsync clear the tree and
                // the list.
                Refresh(true);
            }
        }

        /// <summary>
        /// The enterprise space's web page, opened from this page, as EnterpriseTempletViewModel builds it.
        /// </summary>
        public string EnterpriseSpaceWebLink => string.IsNullOrWhiteSpace(GlobalMeta?.EnterpriseSpaceLink) ? null : string.Format(GlobalMeta.EnterpriseSpaceLink, "Desktop_Enterprise");

        public List<ContentEntityFacade> Families
        {
            get { return _families; }
            set
            {
                _families = value;
                OnPropertyChanged(nameof(Families));
                OnPropertyChanged(nameof(HasNoFamily));
            }
        }

        public bool FilterUserUploaded
        {
            get { return _filterUserUploaded; }
            set
            {
                _filterUserUploaded = value;
                // Resets the page through the field so the CurrentPage setter does not start a
                // list request alongside Reload.
                _currentPage = 1;
                OnPropertyChanged(nameof(FilterUserUploaded));
                Reload();
            }
        }

        /// <summary>
        /// False when the info is null, its id is null, or the id is not valid.
        /// </summary>
        public bool HasEnterpriseSpace => EnterpriseSpaceInfo?.EnterpriseSpaceId?.IsValid == true;

        /// <summary>
        /// True for a null list as well as an empty one, which covers a failed request or a blocked
        /// load.
        /// </summary>
        public bool HasNoFamily => !(Families?.Any() ?? false);

        public string InputtingKeyword
        {
            get { return _inputtingKeyword; }
            set
            {
                _inputtingKeyword = value;
                OnPropertyChanged(nameof(InputtingKeyword));
            }
        }

        public bool IsEnterpriseAccountOrSubAccount => User != null && (User.AccountType == AccountType.Enterprise || User.AccountType == AccountType.Employee);

        /// <summary>
        /// A user with any other UserType counts as signed out, even when User is set.
        /// </summary>
        public bool IsLoggedIn => User != null && User.UserType == UserType.User;

        /// <summary>
        /// Signed in as an enterprise account or sub-account: the page's lists, else its sign-in part.
        /// </summary>
        public bool IsLoggedInAsEnterpriseAccountOrSubAccount => IsLoggedIn && IsEnterpriseAccountOrSubAccount;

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
                // Mirrors the value into the input box. There is no equality check, so searching
                // the same keyword again still reloads.
                _keyword = InputtingKeyword = value;
                _currentPage = 1;
                OnPropertyChanged(nameof(Keyword));
                Reload();
            }
        }

        public override string Name { get; } = "EnterpriseContent";

        /// <summary>
        /// Signed in as an enterprise account or sub-account, but the account has no enterprise space.
        /// </summary>
        public bool NeedsEnterpriseSpace => IsLoggedInAsEnterpriseAccountOrSubAccount && !HasEnterpriseSpace;

        public int PageCapacity
        {
            get { return _pageCapacity; }
            set
            {
                _pageCapacity = value;
                // Default 30; a new size restarts at page 1 and relists.
                _currentPage = 1;
                OnPropertyChanged(nameof(PageCapacity));
                RefreshFamilyCollection();
            }
        }

        /// <summary>
        /// Null sends no IsParametric value; true or false filters on it.
        /// </summary>
        public bool?[] ParametricStates { get; } = { null, true, false };

        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new DelegateCommand(parameter => Refresh(true)));

        public ICommand SearchCommand => _searchCommand ?? (_searchCommand = new DelegateCommand(parameter => Keyword = InputtingKeyword));

        public CategoryFacade SelectedCategory
        {
            get { return _selectedCategory; }
            set
            {
                // A null selection becomes the root, so while a tree exists the list is never
                // requested without a category.
                _selectedCategory = value ?? CurrentRootCategory;
                if (_selectedCategory != null)
                {
                    _selectedCategory.IsSelected = true;
                }
                _currentPage = 1;
                OnPropertyChanged(nameof(SelectedCategory));
                Reload();
            }
        }

        public bool? SelectedParametricState
        {
            get { return _selectedParametricState; }
            set
            {
                _selectedParametricState = value;
                _currentPage = 1;
                OnPropertyChanged(nameof(SelectedParametricState));
                Reload();
            }
        }

        public ICommand SignInCommand => _signInCommand ?? (_signInCommand = new DelegateCommand(parameter =>
        {
            try
            {
                // This command does not reload by itself. The page updates when UserStatusChanged
                // is raised.
                ViewService.ShowEnterpriseLoginDialog();
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }));

        public SortType Sort
        {
            get { return _sort; }
            set
            {
                _sort = value;
                OnPropertyChanged(nameof(Sort));
                // Unlike the filters, a sort change keeps the current page.
                RefreshFamilyCollection();
            }
        }

        /// <summary>
        /// Each of these values has an entry in Sorts; any other value falls back to Default where
        /// the list is requested.
        /// </summary>
        public SortType[] SortMethods { get; } = { SortType.Default, SortType.CreateTimeAscending, SortType.DownloadCount };

        public EntityId SpaceId { get; } = Constant.EnterpriseComponentsSpaceId;

        public UserEntity User
        {
            get { return _user; }
            set
            {
                _user = value;
                OnPropertyChanged(nameof(User));
                OnPropertyChanged(nameof(IsLoggedIn));
                OnPropertyChanged(nameof(IsEnterpriseAccountOrSubAccount));
                OnPropertyChanged(nameof(IsLoggedInAsEnterpriseAccountOrSubAccount));
                OnPropertyChanged(nameof(NeedsEnterpriseSpace));
            }
        }

        public IUserService UserService => Container.GetService<IUserService>();

        protected IRuntime Runtime => Container.GetService<IRuntime>();

        private ICategoryService CategoryService => Container.GetService<ICategoryService>();

        private IContentService ContentService => Container.GetService<IContentService>();

        private IEnterpriseSpaceService EnterpriseSpaceService => Container.GetService<IEnterpriseSpaceService>();

        private GlobalMeta GlobalMeta => Container.GetService<GlobalMeta>();

        /// <summary>
        /// Highest reply sequence applied so far; it starts at 0.
        /// </summary>
        private int LastFamilyCollectionRequestSequence { get; set; }

        /// <summary>
        /// Null until OnInitialized's listing completes; list requests sent before then carry a
        /// null partition.
        /// </summary>
        private EntityId PartitionId { get; set; }

        private IPartitionService PartitionService => Container.GetService<IPartitionService>();

        /// <summary>
        /// The server field and direction of each sort, as EnterpriseTempletViewModel sends them.
        /// </summary>
        private Dictionary<SortType, Tuple<string, string>> Sorts { get; } = new Dictionary<SortType, Tuple<string, string>>
        {
            [SortType.Default] = Tuple.Create(SortField.CreateTime, SortOrder.Descending),
            [SortType.CreateTimeAscending] = Tuple.Create(SortField.CreateTime, SortOrder.Ascending),
            [SortType.DownloadCount] = Tuple.Create(SortField.DownloadCount, SortOrder.Descending)
        };

        private IViewService ViewService => Container.GetService<IViewService>();

        #endregion

        #region Methods

        public override async void OnInitialized()
        {
            var partitions = await PartitionService.ListAll(SpaceId);
            // Takes the space's first partition, or null when the data is null or empty.
            PartitionId = partitions.Data?.FirstOrDefault()?.Id;
        }

        /// <summary>
        /// Reloads the category tree, then the components.
        /// </summary>
        public override async void Refresh(bool force = true)
        {
            // The tree comes first so the selection is re-resolved in the new tree before its
            // CategoryId goes into the list request.
            await RefreshCategoryTree();
            await RefreshFamilyCollectionAsync();
        }

        private CategoryFacade FindCategory(EntityId categoryId, CategoryFacade category)
        {
            if (categoryId == null || category == null)
            {
                return null;
            }

            // Depth-first, taking the first match in child order. Null Children counts as a leaf,
            // and null is returned when nothing matches.
            return category.CategoryId == categoryId
                ? category
                : category.Children?.Select(child => FindCategory(categoryId, child)).FirstOrDefault(found => found != null);
        }

        /// <summary>
        /// Carries the same filters as the list request but no category, page or sort.
        /// </summary>
        private ListCategoryCriteriaEntity CategoryCriteria() => new ListCategoryCriteriaEntity
        {
            Keyword = Keyword,
            IsParametric = SelectedParametricState,
            PlatformVersion = Runtime?.GetAppVersion(),
            UploadUserId = FilterUserUploaded ? User?.Id : null
        };

        /// <summary>
        /// A filter changed: the categories' counts follow it, and the first page is loaded again.
        /// </summary>
        private async void Reload()
        {
            // When signed out or without a space, Reload does nothing; the tree and list are
            // cleared by Refresh instead.
            if (!IsLoggedInAsEnterpriseAccountOrSubAccount || !HasEnterpriseSpace)
            {
                return;
            }

            // Only Refresh rebuilds CurrentCategoryTree; here the categories are updated and the
            // list is requested after that call completes.
            await CategoryService.UpdateCategories(SpaceId, CategoryCriteria());
            await RefreshFamilyCollectionAsync();
        }

        private async Task RefreshCategoryTree()
        {
            if (!IsLoggedInAsEnterpriseAccountOrSubAccount || !HasEnterpriseSpace)
            {
                // Clears the selection through the field, so the SelectedCategory setter's root
                // fallback and Reload do not run.
                CurrentRootCategory = null;
                _selectedCategory = null;
                CurrentCategoryTree = null;
                return;
            }

            var response = await CategoryService.GetCategory(SpaceId, CategoryCriteria());
            if (response.Result != Result.Success)
            {
                CurrentRootCategory = null;
                _selectedCategory = null;
                CurrentCategoryTree = null;
                return;
            }

            // The root node is given a fixed label to head the tree.
            response.Data.Name = "全部构件";
            CurrentRootCategory = new EnterpriseCategoryFacade(response.Data, this, ClickCategoryCommand) { IsExpanded = true };
            // Keeps the previous selection when its CategoryId exists in the new tree; otherwise
            // selects the root. On the first load the field is null, so the root is selected.
            _selectedCategory = FindCategory(_selectedCategory?.CategoryId, CurrentRootCategory) ?? CurrentRootCategory;
            _selectedCategory.IsSelected = true;
            CurrentCategoryTree = new List<CategoryFacade> { CurrentRootCategory };
            // Notified by hand because the field was written directly to avoid a Reload.
            OnPropertyChanged(nameof(SelectedCategory));
        }

        private async void RefreshEnterpriseSpaceInfo()
        {
            var userResult = await UserService.GetUser();
            // A failed GetUser counts as signed out.
            User = userResult.Result == Result.Success ? userResult.Data : null;

            if (!IsLoggedInAsEnterpriseAccountOrSubAccount)
            {
                // The setter still calls Refresh(true), which clears the tree and list through the
                // gates.
                EnterpriseSpaceInfo = null;
                return;
            }

            var response = await EnterpriseSpaceService.GetEnterpriseSpaceInfoByUserId(User?.Id?.ToString());
            EnterpriseSpaceInfo = response.Result == Result.Success ? response.Data : null;
        }

        private async void RefreshFamilyCollection()
        {
            await RefreshFamilyCollectionAsync();
        }

        private async Task RefreshFamilyCollectionAsync()
        {
            if (!IsLoggedInAsEnterpriseAccountOrSubAccount || !HasEnterpriseSpace)
            {
                // Leaves an empty page with a count of 0.
                Families = null;
                ItemsCount = 0;
                return;
            }

            try
            {
                // A sort without an entry in Sorts uses the Default field and order.
                var sort = Sorts.ContainsKey(Sort) ? Sorts[Sort] : Sorts[SortType.Default];
                var response = await ContentService.ListAll(SpaceId, PartitionId, new ListContentCriteriaEntity
                {
                    CategoryId = SelectedCategory?.CategoryId,
                    IsParametric = SelectedParametricState,
                    Keyword = Keyword,
                    Page = CurrentPage,
                    PageCapacity = PageCapacity,
                    SortField = sort.Item1,
                    SortOrder = sort.Item2,
                    UploadUserId = FilterUserUploaded ? User?.Id : null,
                    Version = Runtime?.GetAppVersion()
                });

                // A reply older than one already shown is dropped.
                if (response.RequestSequence < LastFamilyCollectionRequestSequence)
                {
                    return;
                }

                // An equal sequence is accepted. If replies to requests numbered 5 and 6 arrive as
                // 6 then 5, the reply numbered 5 is dropped. A failed reply also advances the
                // sequence.
                LastFamilyCollectionRequestSequence = response.RequestSequence;
                // On failure, Families becomes null, which makes HasNoFamily true, and the count
                // is 0.
                Families = response.Result == Result.Success ? response.Data.Select(content => new ContentEntityFacade(content)).ToList() : null;
                ItemsCount = response.Result == Result.Success ? response.Data.TotalCount : 0;
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        /// <summary>
        /// Raised on a pool thread: the reload runs on the view's thread.
        /// </summary>
        private void OnUserStatusChanged(object o, GeneralEventArgs<UserStatus> e)
        {
            // Because the reload is async void, only its part up to the first await runs inside
            // this dispatcher call.
            TryInvoke(RefreshEnterpriseSpaceInfo);
        }

        #endregion

        private ICommand _clearFiltrationCommand;
        private ICommand _clickCategoryCommand;
        private List<CategoryFacade> _currentCategoryTree;
        /// <summary>
        /// Pages start at 1; every filter change returns here.
        /// </summary>
        private int _currentPage = 1;
        private CategoryFacade _currentRootCategory;
        private IEnterpriseSpaceInfo _enterpriseSpaceInfo;
        private List<ContentEntityFacade> _families;
        private bool _filterUserUploaded;
        private string _inputtingKeyword;
        private int _itemsCount;
        private string _keyword;
        /// <summary>
        /// Default page size; it is also the capacity sent with each list request.
        /// </summary>
        private int _pageCapacity = 30;
        private ICommand _refreshCommand;
        private ICommand _searchCommand;
        private CategoryFacade _selectedCategory;
        private bool? _selectedParametricState;
        private ICommand _signInCommand;
        private SortType _sort = SortType.Default;
        private UserEntity _user;
    }
}
