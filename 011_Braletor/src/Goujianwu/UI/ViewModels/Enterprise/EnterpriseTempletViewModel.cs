/*
 * Drives the enterprise template page: it loads the signed-in user and their enterprise space,
 * builds a category tree, and pages through template results that match the current filters. Each
 * filter setter (page, category, keyword, sort, upload filter, page size, version) calls
 * FireOnFilterChanged. That sends OnFilterChanged down one of three paths: rebuilding the tree,
 * refreshing per-category counts, or only reloading templates, and every path ends in
 * RefreshTemplateCollection. Setters that change several filters at once run inside
 * ProceedWithHoldingFire, which raises the shared IsHoldingFire flag so the nested setters stay
 * silent and one reload follows. Server responses carry request sequences, and older ones are
 * dropped so a slow reply cannot overwrite a newer one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Config;
using Braletor.Goujianwu.Core.Constants;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Authentication;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Events;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Services;
using Braletor.Goujianwu.UI.Views.Enterprise;
using Braletor.Goujianwu.UI.Annotations;
using System.Windows.Input;
using Braletor.Goujianwu.Core.AdvancedView;
using Braletor.Goujianwu.Core.Util;

namespace Braletor.Goujianwu.UI.ViewModels.Enterprise
{
    [TargetView(typeof(EnterpriseTempletView))]
    public class EnterpriseTempletViewModel : BaseViewModel, ISpaceViewModel, IRefreshable
    {
        #region Constructor
        /// <summary>
        /// Any sign-in or sign-out reloads the user and the space info, as the resource centre does.
        /// </summary>
        public EnterpriseTempletViewModel()
        {
            // The fields are assigned directly rather than through CurrentPage and PageCapacity,
            // because those setters would call FireOnFilterChanged and start a load before the
            // user is known.
            _currentPage = 1;
            _pageCapacity = 30;
            UserService.UserStatusChanged += UserService_OnUserLogined;
            // RefreshEnterpriseSpaceInfo is async void, so the constructor returns before the user
            // and space info arrive; their setters raise the notifications later.
            RefreshEnterpriseSpaceInfo();
        }
        #endregion

        #region Property
        /// <summary>
        /// Resets every filter, including the upload filter, to its starting value. The whole reset
        /// runs with firing held, so the five setters raise no loads, and one reload under the
        /// Keyword name follows. That path syncs InputtingKeyword, refreshes category counts and
        /// then reloads templates.
        /// </summary>
        public ICommand ClearFiltrationCommand => _clearFiltrationCommand ?? (_clearFiltrationCommand = new DelegateCommand(parameter =>
        {
            ProceedWithHoldingFire(() =>
            {
                CurrentPage = 1;
                SelectedCategory = CurrentRootCategory;
                Keyword = InputtingKeyword = string.Empty;
                Sort = SortType.Default;
                FilterUserUploaded = false;
            });

            FireOnFilterChanged(nameof(Keyword));
        }));

        public ICommand ClickCategoryCommand => _clickCategoryCommand ?? (_clickCategoryCommand = new DelegateCommand(parameter =>
        {
            if (parameter is ICategory category)
            {
                // The page reset is held so it doesn't load by itself; the SelectedCategory
                // assignment below raises the single reload.
                ProceedWithHoldingFire(() => CurrentPage = 1);
                // The match is looked up in the current facade tree rather than taking the clicked
                // object, so SelectedCategory is always a node of CurrentRootCategory, at any level.
                SelectedCategory = FindCategory(category.Id, CurrentRootCategory);
                // A clicked category already equal to the selection is not reloaded by the setter,
                // so this explicit call makes sure every click refreshes counts and templates.
                FireOnFilterChanged(nameof(SelectedCategory));
            }
        }));

        public bool[] ComponentSourceStates => _componentSourceStates ?? (_componentSourceStates = new[] { false, true });

        /// <summary>
        /// Notifies HasSubCategory as well, since the tree is replaced at the same time the root
        /// category changes.
        /// </summary>
        public List<CategoryFacade> CurrentCategoryTree
        {
            get { return _currentCategoryTree; }
            set
            {
                _currentCategoryTree = value;
                OnPropertyChanged(nameof(CurrentCategoryTree));
                OnPropertyChanged(nameof(HasSubCategory));
            }
        }

        /// <summary>
        /// Raises a template-only reload, because OnFilterChanged has no branch for CurrentPage.
        /// Callers that reset the page as part of a wider change wrap this in
        /// ProceedWithHoldingFire to keep it silent.
        /// </summary>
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

        public CategoryFacade CurrentRootCategory
        {
            get { return _currentRootCategory; }
            set
            {
                _currentRootCategory = value;
                OnPropertyChanged(nameof(CurrentRootCategory));
            }
        }

        /// <summary>
        /// Besides notifying the properties derived from it, a new space info resets the page only
        /// while this view is activated. In that case the open detail is closed, the filters are
        /// reset with firing held, and one reload under this name rebuilds the category tree.
        /// Unlike ClearFiltrationCommand, this reset keeps FilterUserUploaded as it is.
        /// </summary>
        public IEnterpriseSpaceInfo EnterpriseSpaceInfo
        {
            get { return _enterpriseSpaceInfo; }
            set
            {
                _enterpriseSpaceInfo = value;

                OnPropertyChanged(nameof(EnterpriseSpaceInfo));
                OnPropertyChanged(nameof(HasEnterpriseSpace));
                OnPropertyChanged(nameof(ShowTrialExpiresHint));
                OnPropertyChanged(nameof(TrialExpiresHintText));

                if (ViewPathService.GetIsActivated(View))
                {
                    ViewService.CloseDetail();

                    ProceedWithHoldingFire(() =>
                    {
                        CurrentPage = 1;
                        SelectedCategory = CurrentRootCategory;
                        Keyword = InputtingKeyword = string.Empty;
                        Sort = SortType.Default;
                    });

                    FireOnFilterChanged(nameof(EnterpriseSpaceInfo));
                }
            }
        }

        public string EnterpriseSpaceWebLink
        {
            get
            {
                // The link is built once from the format string in GlobalMeta and then cached.
                // While that format string is blank, the getter returns null and tries again on
                // the next read.
                if (string.IsNullOrWhiteSpace(_enterpriseSpaceWebLink) && !string.IsNullOrWhiteSpace(GlobalMeta.EnterpriseSpaceLink))
                {
                    _enterpriseSpaceWebLink = string.Format(GlobalMeta.EnterpriseSpaceLink, "Desktop_Enterprise");
                }

                return _enterpriseSpaceWebLink;
            }
        }

        public bool FilterUserUploaded
        {
            get { return _filterUserUploaded; }
            set
            {
                _filterUserUploaded = value;

                // When the caller is not already holding fire, the page reset is made silent, so
                // the only reload is the one raised below. Under an outer hold, both stay silent.
                ProceedWithHoldingFire(() =>
                {
                    CurrentPage = 1;
                });
                OnPropertyChanged(nameof(FilterUserUploaded));
                FireOnFilterChanged(nameof(FilterUserUploaded));
            }
        }

        public string GjwOperationPhone
        {
            get
            {
                var globalMeta = Container.GetService<GlobalMeta>();
                // Returns null when no GlobalMeta is registered.
                return globalMeta?.OperationPhone;
            }
        }

        /// <summary>
        /// True only when there is space info, it has an id, and that id reports IsValid.
        /// </summary>
        public bool HasEnterpriseSpace => EnterpriseSpaceInfo?.EnterpriseSpaceId?.IsValid == true;

        public bool HasNoTemplate => !(Templates?.Any() ?? false);

        public bool HasSubCategory => CurrentRootCategory?.Children?.Any() == true;

        public string InputtingKeyword
        {
            get { return _inputtingKeyword; }
            set
            {
                _inputtingKeyword = value;
                OnPropertyChanged(nameof(InputtingKeyword));
            }
        }

        public bool IsAnythingLoading => LoadingService.Service.Loading;

        public bool IsEnter { get; set; }

        /// <summary>
        /// Both enterprise owners and employee accounts count; any other account type hides the
        /// enterprise content.
        /// </summary>
        public bool IsEnterpriseAccountOrSubAccount => User != null && (User.AccountType == AccountType.Enterprise || User.AccountType == AccountType.Employee);

        public bool IsLoggedIn => User != null && User.UserType == UserType.User;

        public List<object> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public int ItemsCount
        {
            get { return _itemsCount; }
            set
            {
                _itemsCount = value;
                OnPropertyChanged(nameof(ItemsCount));
            }
        }

        /// <summary>
        /// InputtingKeyword holds the text being typed, and Keyword is the value actually searched.
        /// Setting Keyword resets the page silently, then reloads. OnFilterChanged copies Keyword
        /// back into InputtingKeyword before its first await.
        /// </summary>
        public string Keyword
        {
            get { return _keyword; }
            set
            {
                _keyword = value;

                ProceedWithHoldingFire(() => CurrentPage = 1);
                FireOnFilterChanged(nameof(Keyword));
                OnPropertyChanged(nameof(Keyword));
            }
        }

        public override string Name { get; } = ViewNames.EnterpriseTemplet;

        /// <summary>
        /// Changing the page size sends the view back to page 1 so the page number stays within the
        /// new page count; only one template reload is raised.
        /// </summary>
        public int PageCapacity
        {
            get { return _pageCapacity; }
            set
            {
                _pageCapacity = value;

                ProceedWithHoldingFire(() => CurrentPage = 1);
                OnPropertyChanged(nameof(PageCapacity));
                FireOnFilterChanged(nameof(PageCapacity));
            }
        }

        /// <summary>
        /// Runs the two refreshes in order, so the category counts are updated before the template
        /// list is requested.
        /// </summary>
        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new DelegateCommand(
            async (parameter) =>
            {
                await RefreshCategoryCollection();
                await RefreshTemplateCollection();
            }));

        public string RevitVersion
        {
            // The host version is read once from Runtime and cached. A blank result is fetched
            // again on the next read.
            get
            {
                if (!string.IsNullOrWhiteSpace(_revitVersion))
                {
                    return _revitVersion;
                }

                return _revitVersion = Runtime.GetAppVersion();
            }
            set
            {
                _revitVersion = value;

                ProceedWithHoldingFire(() => CurrentPage = 1);
                OnPropertyChanged(nameof(RevitVersion));
                FireOnFilterChanged(nameof(RevitVersion));
            }
        }

        /// <summary>
        /// The search is held back while IsLoading is true; RaiseCanExecuteChanged re-evaluates it
        /// when each load finishes. Page and sort are reset silently, and the Keyword assignment
        /// raises the reload, even when the text is unchanged.
        /// </summary>
        public ICommand SearchCommand => _searchCommand ?? (_searchCommand = new DelegateCommand((parameter) =>
        {
            ProceedWithHoldingFire(() =>
            {
                CurrentPage = 1;
                Sort = SortType.Default;
            });
            Keyword = InputtingKeyword;

        }, parameter => IsLoading == false));

        public CategoryFacade SelectedCategory
        {
            get { return _selectedCategory; }
            set
            {
                // The previous value is kept so the setter can decide whether the assignment is a
                // real change.
                var previousCategory = _selectedCategory;
                _selectedCategory = value;

                // A category that differs from the previous one or isn't yet selected raises a
                // reload (a picked node's ancestors stay selected, so 全部 must still reload).
                // Assigning the current node again, or null, only notifies the UI.
                if (_selectedCategory != null && (_selectedCategory.IsSelected == false || Equals(_selectedCategory, previousCategory) == false))
                {
                    // The flag is set before the reload so the tree shows the node as selected
                    // while data is loading. The flag is also set under a hold; only the reload is
                    // suppressed.
                    _selectedCategory.IsSelected = true;
                    FireOnFilterChanged(nameof(SelectedCategory));
                }
                OnPropertyChanged(nameof(SelectedCategory));
            }
        }

        public bool ShowCategoryTree
        {
            get { return _showCategoryTree; }
            set
            {
                _showCategoryTree = value;
                OnPropertyChanged(nameof(ShowCategoryTree));
            }
        }

        /// <summary>
        /// An expiry date already in the past also gives a negative interval below ten days, so the
        /// hint shows both for a trial close to expiry and for an expired one. An unparsable or
        /// missing ExpDate hides it.
        /// </summary>
        public bool ShowTrialExpiresHint => EnterpriseSpaceInfo != null && DateTime.TryParse(EnterpriseSpaceInfo.ExpDate, out DateTime date) && (date - DateTime.Now < TimeSpan.FromDays(10));

        /// <summary>
        /// Any failure while opening the sign-in dialog goes to Error instead of escaping the
        /// command.
        /// </summary>
        public ICommand SignInCommand => _signInCommand ?? (_signInCommand = new DelegateCommand((parameter) =>
        {
            try
            {
                ViewService.ShowEnterpriseLoginDialog();
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }));

        /// <summary>
        /// Unlike the other filter setters, Sort does not reset the page, so changing the sort
        /// reloads the current page number.
        /// </summary>
        public SortType Sort
        {
            get { return _sort; }
            set
            {
                _sort = value;
                OnPropertyChanged(nameof(Sort));
                FireOnFilterChanged(nameof(Sort));
            }
        }

        /// <summary>
        /// The sort options offered to the view, in display order; each has an entry in SortFields
        /// and SortOrders.
        /// </summary>
        public SortType[] SortMethods { get; } = {SortType.Default, SortType.DownloadCount, SortType.DownloadCountInWeek,SortType.CreateTimeDescending,
            SortType.CreateTimeAscending, SortType.UpdateTimeDescending, SortType.UpdateTimeAscending, SortType.DownloadTime};

        public EntityId SpaceId { get; } = Constant.EnterpriseSpaceId;

        public int TemplateCount => Templates?.Count ?? 0;

        /// <summary>
        /// Each template facade is forced visible when the list is assigned. TemplateCount and
        /// HasNoTemplate are notified together because both are derived from this list.
        /// </summary>
        public List<ContentEntityFacade> Templates
        {
            get { return _templates; }
            set
            {
                _templates = value;

                Templates?.ForEach(template =>
                {
                    if (!template.Show)
                    {
                        template.Show = true;
                    }
                });

                OnPropertyChanged(nameof(Templates));
                OnPropertyChanged(nameof(TemplateCount));
                OnPropertyChanged(nameof(HasNoTemplate));
            }
        }

        public string TrialExpiresHintText
        {
            get
            {
                if (EnterpriseSpaceInfo == null)
                {
                    return string.Empty;
                }

                // Both the date text and the phone number come from the same space info, so a
                // missing or unparsable ExpDate gives no text at all.
                if (!DateTime.TryParse(EnterpriseSpaceInfo.ExpDate, out DateTime date))
                {
                    return string.Empty;
                }

                // Worked example: an ExpDate three days ahead gives an interval of three days,
                // which is not negative but is under ten days, so the near-expiry text is used; a
                // date two days past gives a negative interval and the expired text.
                TimeSpan interval = date - DateTime.Now;

                if (interval < TimeSpan.Zero)
                {
                    return "您的免费试用已到期，部分功能将无法继续使用，您可以拨打电话" + _enterpriseSpaceInfo.CellPhone + "获取帮助，感谢您的理解与支持！";
                }

                if (interval < TimeSpan.FromDays(10))
                {
                    return "您的免费试用将于" + date.Date.ToString("yyyy-MM-dd") + "日到期，到期后部分功能将无法继续使用，您可以拨打电话" + _enterpriseSpaceInfo.CellPhone + "获取帮助，感谢您的理解与支持！";
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The properties derived from the user are notified together, since sign-in checks
        /// throughout the class read them.
        /// </summary>
        public UserEntity User
        {
            get { return _user; }
            set
            {
                _user = value;
                OnPropertyChanged(nameof(User));
                OnPropertyChanged(nameof(UserId));
                OnPropertyChanged(nameof(IsLoggedIn));
                OnPropertyChanged(nameof(IsEnterpriseAccountOrSubAccount));
            }
        }

        public string UserId => User?.Id?.ToString();

        public IUserService UserService => Container.GetService<IUserService>();

        /// <summary>
        /// The shared flag that FireOnFilterChanged checks; while it is true, filter setters update
        /// their values without starting loads.
        /// </summary>
        protected bool IsHoldingFire { get; set; }

        protected IRuntime Runtime { get => Container.GetService<IRuntime>(); }

        private IAnalyzeService AnalyzeService => Container.GetService<IAnalyzeService>();

        /// <summary>
        /// The full category list fetched from the root, cached per user id. Filtered counts are
        /// written onto these cached objects, and the cache is only filled or replaced by
        /// FetchCategoryCollection.
        /// </summary>
        private ConcurrentDictionary<string, List<ICategory>> CategoryCollections { get; } = new ConcurrentDictionary<string, List<ICategory>>();

        private ICategoryService CategoryService => Container.GetService<ICategoryService>();

        /// <summary>
        /// Set while FetchCategoryCollection is in flight, so overlapping calls return null instead
        /// of sending a second request.
        /// </summary>
        private bool CategoryTreeLoading { get; set; }

        private IContentService ContentService => Container.GetService<IContentService>();

        private IEnterpriseSpaceService EnterpriseSpaceService => Container.GetService<IEnterpriseSpaceService>();

        private GlobalMeta GlobalMeta => Container.GetService<GlobalMeta>();

        /// <summary>
        /// The highest request sequence accepted so far for the category tree; replies with a lower
        /// sequence are discarded.
        /// </summary>
        private int LastCategoryRequestSequence { get; set; }

        /// <summary>
        /// The same guard for template list replies.
        /// </summary>
        private int LastTemplateCollectionRequestSequence { get; set; }

        /// <summary>
        /// Filled by OnInitialized from the first partition of the space, and passed to every
        /// template query.
        /// </summary>
        private EntityId PartitionId { get; set; }

        private IPartitionService PartitionService => Container.GetService<IPartitionService>();

        private EntityId RootCategoryId { get; } = Constant.RootCategoryId;

        /// <summary>
        /// Marks a template load in flight; a request made while it is set is queued through
        /// _rteReloadPending.
        /// </summary>
        private bool RteListLoading { get; set; }

        /// <summary>
        /// Maps each sort option to the field the server sorts on. Default uses the creation time,
        /// like CreateTimeDescending; the two time options differ from each other only in
        /// SortOrders.
        /// </summary>
        private Dictionary<SortType, string> SortFields { get; } = new Dictionary<SortType, string>
        {
            [SortType.Default] = SortField.CreateTime,
            [SortType.DownloadCount] = SortField.DownloadCount,
            [SortType.DownloadCountInWeek] = SortField.DownloadCountInWeek,
            [SortType.CreateTimeDescending] = SortField.CreateTime,
            [SortType.CreateTimeAscending] = SortField.CreateTime,
            [SortType.UpdateTimeDescending] = SortField.UpdateTime,
            [SortType.UpdateTimeAscending] = SortField.UpdateTime,
            [SortType.DownloadTime] = SortField.DownloadTime
        };

        private Dictionary<SortType, string> SortOrders { get; } = new Dictionary<SortType, string>
        {
            [SortType.Default] = SortOrder.Descending,
            [SortType.DownloadCount] = SortOrder.Descending,
            [SortType.DownloadCountInWeek] = SortOrder.Descending,
            [SortType.CreateTimeDescending] = SortOrder.Descending,
            [SortType.CreateTimeAscending] = SortOrder.Ascending,
            [SortType.UpdateTimeDescending] = SortOrder.Descending,
            [SortType.UpdateTimeAscending] = SortOrder.Ascending,
            [SortType.DownloadTime] = SortOrder.Descending
        };

        private IViewService ViewService => Container.GetService<IViewService>();
        #endregion

        #region Method
        /// <summary>
        /// Only the category counts are refreshed, and only while the view is activated. The method
        /// is async void, so callers continue before it completes.
        /// </summary>
        public override async void Refresh(bool force = true)
        {
            if (ViewPathService.GetIsActivated(View))
            {
                await RefreshCategoryCollection();
            }
        }

        /// <summary>
        /// The page reset is held so it doesn't load by itself, then Refresh updates the counts and
        /// the explicit fire reloads the templates for page 1.
        /// </summary>
        public override void RefreshToFirstPage()
        {
            //1.翻页到首页
            HoldFire(() => { CurrentPage = 1; });

            Refresh();

            FireOnFilterChanged(nameof(CurrentPage));
        }

        public override async void OnInitialized()
        {
            // Every change of the global loading status re-notifies IsAnythingLoading, which reads
            // LoadingService directly.
            LoadingService.Service.LoadingStatusChanged += (o, e) => { OnPropertyChanged(nameof(IsAnythingLoading)); };

            //1.获取基础信息
            ResultWrapper<IEnumerable<PartitionEntity>> partitionGetResult = await PartitionService.ListAll(SpaceId);
            // With no partitions the id stays null and later content queries are sent without one.
            // A failed result whose Data is null also leaves the id null.
            PartitionId = partitionGetResult?.Data?.FirstOrDefault()?.Id;
        }

        /// <summary>
        /// Raises the hold flag for the whole awaited handler. Exceptions are routed to Error, so
        /// the flag is still cleared after a failed handler.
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
        /// The synchronous form of the same hold; a lambda that returns nothing, such as the one in
        /// RefreshToFirstPage, binds to this overload.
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
        /// Chooses the work for each filter. A space change rebuilds the tree from the server; a
        /// keyword, category or upload filter change only recomputes the per-category counts; page,
        /// sort, page size and version fall straight through. Every path ends with one template
        /// reload. The method is async void, so its callers don't wait for it.
        /// </summary>
        protected async void OnFilterChanged(string filterName)
        {
            if (filterName == nameof(Keyword))
            {
                InputtingKeyword = Keyword;
            }

            if (filterName == nameof(EnterpriseSpaceInfo))
            {
                await ResumeCategoryTree();
                OnPropertyChanged(nameof(HasSubCategory));
            }
            else if (filterName == nameof(Keyword) || filterName == nameof(SelectedCategory) || filterName == nameof(FilterUserUploaded))
            {
                await RefreshCategoryCollection();
                OnPropertyChanged(nameof(HasSubCategory));
            }

            await RefreshTemplateCollection();
        }

        private async Task<List<ICategory>> FetchCategoryCollection()
        {
            // Each guard returns null, which ResumeCategoryTree treats as no tree and clears the
            // category state.
            if (IsLoggedIn == false || IsEnterpriseAccountOrSubAccount == false || HasEnterpriseSpace == false)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(UserId))
            {
                return null;
            }

            if (CategoryTreeLoading)
            {
                return null;
            }

            CategoryTreeLoading = true;
            IsLoading = true;

            try
            {
                // The request asks for the whole tree from the fixed root id for the current host
                // version, with no keyword or upload filter, so the cached list holds every
                // category.
                ResultWrapper<List<ICategory>> response = await CategoryService.GetCategories(SpaceId, new ListCategoryCriteriaEntity
                {
                    CategoryId = RootCategoryId,
                    PlatformVersion = RevitVersion
                });

                // Example: if the reply to request 5 arrives after request 7 was accepted, 5 < 7
                // and the reply is dropped.
                if (response.RequestSequence < LastCategoryRequestSequence)
                {
                    return null;
                }

                LastCategoryRequestSequence = response.RequestSequence;

                if (response.Result != Result.Success)
                {
                    return null;
                }

                var categories = response.Data;

                // The new list replaces any earlier one for the same user id.
                CategoryCollections.AddOrUpdate(UserId, k => categories, (k, oldCategories) => categories);

                return categories;
            }
            catch (Exception ex)
            {
                Error(ex);
                return null;
            }
            finally
            {
                // Runs on every exit, including stale and failed replies, so the guards reset and
                // the search command becomes usable again.
                IsLoading = false;
                CategoryTreeLoading = false;
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Searches the root and every level below it.
        /// </summary>
        private CategoryFacade FindCategory(EntityId categoryId, CategoryFacade rootCategory)
        {
            // An invalid or null id never matches, even if a node carries such an id.
            if (categoryId == null || categoryId.IsValid == false)
            {
                return null;
            }

            if (rootCategory == null)
            {
                return null;
            }

            //如果是根目录，则返回根目录。
            if (categoryId == rootCategory.CategoryId)
            {
                return rootCategory;
            }

            var children = rootCategory.Children;

            if (children == null)
            {
                return null;
            }

            // A depth-first search: Select is lazy, so FirstOrDefault stops at the first subtree
            // that finds a match. Example: for a root R with child A and grandchild B, a search
            // for B checks R, then A, then finds B under A, and no sibling after A is searched.
            return children.Select(category => FindCategory(categoryId, category)).FirstOrDefault(found => found != null);
        }

        private void FireOnFilterChanged(string filterName)
        {
            // A call made while the flag is raised is dropped, not deferred, so the code that
            // raised the flag must fire once itself afterwards.
            if (IsHoldingFire)
            {
                return;
            }

            OnFilterChanged(filterName);
        }

        private void ProceedWithHoldingFire(Action action)
        {
            // Under an outer hold, the action runs without touching the flag, so the outer holder
            // still decides when firing resumes.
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
            // SearchCommand is the only command with a can-execute rule, which depends on
            // IsLoading.
            RaiseCanExecuteChanged(SearchCommand);
        }

        /// <summary>
        /// 获取和刷新CategoriesCollection
        /// </summary>
        private async Task RefreshCategoryCollection()
        {
            try
            {
                var updatedCategories = default(List<ICategory>);

                // Each failed guard or failed reply clears the tree, root and selection together,
                // so the view never shows a tree that does not belong to the current user.
                if (IsLoggedIn == false || IsEnterpriseAccountOrSubAccount == false || HasEnterpriseSpace == false)
                {
                    CurrentCategoryTree = null;
                    CurrentRootCategory = null;
                    SelectedCategory = null;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(UserId))
                    {
                        CurrentCategoryTree = null;
                        CurrentRootCategory = null;
                        SelectedCategory = null;
                    }
                    else
                    {
                        // The full tree is fetched only the first time for a user; later calls
                        // reuse the cached list and only ask for counts.
                        if (CategoryCollections.ContainsKey(UserId) == false)
                        {
                            await ResumeCategoryTree();
                        }

                        if (CategoryCollections.TryGetValue(UserId, out var categoryCollection) == false)
                        {
                            CurrentCategoryTree = null;
                            CurrentRootCategory = null;
                            SelectedCategory = null;
                        }
                        else
                        {
                            // This second query applies the current keyword, version and upload
                            // filter under the current root. Only the totals in its reply are
                            // used, as per-category counts.
                            var humanisedResponse = await CategoryService.GetCategories(SpaceId,
                                new ListCategoryCriteriaEntity
                                {
                                    CategoryId = CurrentRootCategory?.CategoryId,
                                    Keyword = Keyword,
                                    PlatformVersion = RevitVersion,
                                    UploadUserId = FilterUserUploaded ? User?.Id : null
                                });

                            if (humanisedResponse.Result != Result.Success)
                            {
                                CurrentCategoryTree = null;
                                CurrentRootCategory = null;
                                SelectedCategory = null;
                            }
                            else
                            {
                                updatedCategories = humanisedResponse.Data;

                                // Example: if the cache holds categories X and Y and the filtered
                                // reply lists only X with TotalCount 4, X.FilteredCount becomes 4
                                // and Y becomes 0. A reply with null data sets every count to 0.
                                categoryCollection?.ForEach(category =>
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
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        private async void RefreshEnterpriseSpaceInfo()
        {
            ResultWrapper<UserEntity> userResult = await UserService.GetUser();
            // A failed user request leaves User null, which fails the sign-in checks below and
            // clears the space info.
            User = userResult.Result == Result.Success ? userResult.Data : null;

            if (!IsLoggedIn || !IsEnterpriseAccountOrSubAccount)
            {
                EnterpriseSpaceInfo = null;
                return;
            }

            ResultWrapper<IEnterpriseSpaceInfo> response =
                await EnterpriseSpaceService.GetEnterpriseSpaceInfoByUserId(User?.Id?.ToString());

            if (response.Result != Result.Success)
            {
                EnterpriseSpaceInfo = null;
                return;
            }

            // Assigning through the setter resets the filters and reloads the page when the view
            // is activated.
            EnterpriseSpaceInfo = response.Data;
        }

        /// <summary>
        /// 从服务器获取样板。
        /// </summary>
        /// <returns></returns>
        private async Task RefreshTemplateCollection()
        {
            // Without a signed-in enterprise user and a valid space, the list is emptied instead
            // of queried.
            if (IsLoggedIn == false || IsEnterpriseAccountOrSubAccount == false || HasEnterpriseSpace == false)
            {
                Templates = null;
                ItemsCount = 0;
                Items = null;
                return;
            }

            // A reload asked for while one is in flight is queued and runs once the current one
            // finishes, using the filter values current at that time.
            if (RteListLoading)
            {
                _rteReloadPending = true;
                return;
            }

            RteListLoading = true;
            IsLoading = true;

            // The category tree is shown once any load gets past the guards, whatever the result.
            ShowCategoryTree = true;

            try
            {
                var criteria = new ListContentCriteriaEntity
                {
                    CategoryId = SelectedCategory?.CategoryId,
                    Keyword = Keyword,
                    Page = CurrentPage,
                    PageCapacity = PageCapacity,
                    SortField = SortFields[SortFields.ContainsKey(Sort) ? Sort : SortType.Default],
                    SortOrder = SortOrders[SortOrders.ContainsKey(Sort) ? Sort : SortType.Default],
                    Version = RevitVersion,
                    UploadUserId = FilterUserUploaded ? User?.Id : null
                };

                ResultWrapper<ContentCollectionEntity> response = await ContentService.ListAll(SpaceId, PartitionId, criteria);

                if (response.RequestSequence < LastTemplateCollectionRequestSequence)
                {
                    return;
                }

                LastTemplateCollectionRequestSequence = response.RequestSequence;

                if (response.Result != Result.Success)
                {
                    Templates = null;
                    ItemsCount = 0;
                    Items = null;
                    return;
                }

                // Items holds the same facades as Templates, typed as object.
                Templates = response.Data.Select(content => new ContentEntityFacade(content)).ToList();
                ItemsCount = response.Data.TotalCount;
                var items = Templates.Select(template => (object)template).ToList();
                Items = items.ToList();

                // The tracked event carries the space name, the total count and the criteria used.
                // EnterpriseSpaceInfo is not null here because HasEnterpriseSpace passed.
                AnalyzeService.Track("enterpriseTemplateQuery", new { unitName = EnterpriseSpaceInfo.EnterpriseName, resultCount = ItemsCount, criteria });
            }
            catch (Exception ex)
            {
                Error(ex);
            }
            finally
            {
                IsLoading = false;
                RteListLoading = false;
                RaiseCanExecuteChanged();

                // A reload queued during this load runs now with the filters as they are, so any
                // number of requests made during one load collapse into a single follow-up.
                if (_rteReloadPending)
                {
                    _rteReloadPending = false;
                    await RefreshTemplateCollection();
                }
            }
        }

        private async Task ResumeCategoryTree()
        {
            //获取顶级目录
            ICategory rootCategory = (await FetchCategoryCollection())?.FirstOrDefault(category => category.ParentId == null || category.ParentId.IsValid == false);
            if (rootCategory == null)
            {
                CurrentCategoryTree = null;
                CurrentRootCategory = null;
                SelectedCategory = null;
                return;
            }
            // The root is renamed to the label shown for the whole collection before the facade is
            // built.
            rootCategory.Name = "全部样板";
            CurrentRootCategory = new EnterpriseCategoryFacade(rootCategory, this, ClickCategoryCommand);
            CurrentCategoryTree = new List<CategoryFacade> { CurrentRootCategory };
            // This assignment goes through the SelectedCategory setter and can raise its own
            // reload when firing isn't held; overlapping template loads fold into one through
            // _rteReloadPending.
            SelectedCategory = CurrentRootCategory;
            CurrentRootCategory.IsSelected = true;
            CurrentRootCategory.IsExpanded = true;
        }

        #endregion

        #region Event Handler
        /// <summary>
        /// Raised on a pool thread: the reload runs on the view's thread. RefreshEnterpriseSpaceInfo
        /// is async void, so this catch only sees exceptions thrown before its first await.
        /// </summary>
        void UserService_OnUserLogined(object o, GeneralEventArgs<UserStatus> e)
        {
            try
            {
                TryInvoke(RefreshEnterpriseSpaceInfo);
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }
        #endregion

        private List<CategoryFacade> _currentCategoryTree;
        private int _currentPage;
        private CategoryFacade _currentRootCategory;
        private IEnterpriseSpaceInfo _enterpriseSpaceInfo;
        private string _enterpriseSpaceWebLink;
        private bool _filterUserUploaded;
        private List<object> _items;
        private int _itemsCount;
        private string _inputtingKeyword;
        private string _keyword;
        private int _pageCapacity;
        private string _revitVersion;
        private SortType _sort;
        private CategoryFacade _selectedCategory;
        private bool _showCategoryTree;
        private List<ContentEntityFacade> _templates;
        private UserEntity _user;
        /// <summary>
        /// Set when a template reload is requested during another one; the finally block of
        /// RefreshTemplateCollection clears it and runs the queued load.
        /// </summary>
        private bool _rteReloadPending;

        private ICommand _clearFiltrationCommand;
        private ICommand _clickCategoryCommand;
        /// <summary>
        /// Built on first read as { false, true } and kept for the view's lifetime.
        /// </summary>
        private bool[] _componentSourceStates;
        private ICommand _refreshCommand;
        private ICommand _searchCommand;
        private ICommand _signInCommand;
    }
}
