/*
 * Drives the public browsing view: it loads a tree of root category tabs, keeps one family-list
 * model per tab, and fills the active model with one page of content from the public space, either
 * by category or by keyword. Refresh, the tab selection and the filter changes all end in one of
 * two loaders: RefreshFamilyCollection for a category tab, or RefreshSearchFamilyCollection for
 * the search tab that is appended to the tree. Both loaders share the RfaListLoading guard and
 * IsLoading, so a call that comes while a load is running returns without fetching. Each loader
 * drops a response whose RequestTime is older than the newest one it has accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Models;
using Braletor.Goujianwu.UI.Services;
using Braletor.Goujianwu.UI.Views;

namespace Braletor.Goujianwu.UI.ViewModels
{
    [TargetView(typeof(PublicView))]
    public class PublicViewModel : FilterViewModel, ISpaceViewModel, IRefreshable
    {
        #region Methods

        /// <summary>
        /// Loads the category tree on first use and then takes one of two paths. When no root tab
        /// is chosen or a category tab is chosen, it loads that tab's page. When the search tab is
        /// the root, it runs the search again.
        /// </summary>
        public override async void Refresh()
        {
            if (!this.View.GetIsActivated()) return;
            if (CategoryTree == null || CategoryTree.Count == 0)
            {
                try
                {
                    // Errors from loading the tree are caught here because RefreshCategory has no
                    // catch of its own.
                    await RefreshCategory();
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            }
            if (SelectedRootCategory == null || (SelectedRootCategory.CategoryId != SearchTab.CategoryId))
            {
                // Prefers a tab that is already flagged selected, else the first tab. With an
                // empty or null tree nothing is flagged, and only the family page is requested.
                var selectedCategory = CategoryTree?.FirstOrDefault(c => c.IsSelected) ?? CategoryTree?.FirstOrDefault();
                if (selectedCategory != null) selectedCategory.IsSelected = true;
                await RefreshFamilyCollection();
            }
            else await Search();
        }

        /// <summary>
        /// The page is reset before Refresh runs, so the reload asks the server for page 1.
        /// </summary>
        public override void RefreshToFirstPage()
        {
            HoldFire(() =>
            {
                this.CurrentPage = 1;
            });
            Refresh();
        }

        public override async void OnInitialized()
        {
            // A search that came from the ribbon clears the one-shot flag and skips ReSearch once.
            // CanExecute turns false while IsLoading is true and is queried again by
            // RaiseCanExecuteChanged after each load.
            this.SearchCommand = new DelegateCommand(async parameter =>
            {
                if (SearchFromRibbon) SearchFromRibbon = false;
                else await ReSearch();
            }, parameter => !IsLoading);
            this.ChangeSortCommand = new DelegateCommand(parameter =>
            {
                // Parameters that are not a SortType are ignored.
                if (parameter is Core.Entities.Domain.SortType)
                {
                    var sortType = (Core.Entities.Domain.SortType)parameter;
                    Sort = sortType;
                }
            });
            // IsAnythingLoading reads a shared service, so it is announced again each time that
            // service reports a change.
            LoadingService.Service.LoadingStatusChanged += (o, e) =>
            {
                OnPropertyChanged("IsAnythingLoading");
            };
            

            // PartitionId stays null when the space has no partitions or Data is null, and later
            // ListAll calls then pass null.
            var pResult =  await PartitionService.ListAll(SpaceId);
            this.PartitionId = pResult.Data?.FirstOrDefault()?.Id;
        }

        #endregion

        #region Fields

        /// <summary>
        /// The service fields are filled lazily by the matching private properties below, on first
        /// use.
        /// </summary>
        private ICategoryService _categoryService;
        private List<CategoryFacade> _categoryTree;
        private IContentService _contentService;
        private string _inputtingKeyword;
        private IPartitionService _partitionService;
        private IPublicSubjectService _publicSubjectService;
        private bool _searchFromRibbon;
        private CategoryFacade _searchTab;
        private CategoryFacade _selectedRootCategory;
        private bool _showCategoryTree;

        #endregion

        #region Properties

        /// <summary>
        /// SubCategoryTree and HasSubCategory are announced too, because bindings on them are
        /// refreshed together with the tree.
        /// </summary>
        public List<CategoryFacade> CategoryTree
        {
            get { return _categoryTree; }
            set
            {
                _categoryTree = value;
                OnPropertyChanged("CategoryTree");
                OnPropertyChanged("SubCategoryTree");
                OnPropertyChanged("HasSubCategory");
            }
        }

        /// <summary>
        /// The list lives in the active model, so switching tabs swaps it. The setter goes through
        /// MutateModel and does nothing while there is no active model.
        /// </summary>
        public List<ContentEntityFacade> FamilyCollection
        {
            get { return Model?.Families; }
            set
            {
                MutateModel(() =>
                {
                    Model.Families = value;

                    // The value must not be null, because ForEach is called on it directly. Every
                    // item is forced visible.
                    Model.Families.ForEach(rfa =>
                    {
                        if (!rfa.Show) rfa.Show = true;
                    });

                    OnPropertyChanged("FamilyCollection");
                    OnPropertyChanged("FamilyCount");
                    OnPropertyChanged("HasNoFamily");
                });
            }
        }

        public int FamilyCount
        {
            get { return FamilyCollection?.Count ?? 0; }
        }

        /// <summary>
        /// The search tab is built with InvalidEntityId. This is therefore true for an empty result
        /// on that tab, and on any root that shares that id.
        /// </summary>
        public bool HasNoFamily
        {
            get { return SelectedRootCategory?.CategoryId == EntityId.InvalidEntityId && FamilyCount == 0; }
        }

        public bool HasSubCategory
        {
            get { return Model?.CategoryTree != null && Model?.CategoryTree.Count > 0; }
        }

        public string InputtingKeyword
        {
            get
            { 
                return _inputtingKeyword;
            }
            set
            {
                _inputtingKeyword = value;
                OnPropertyChanged("InputtingKeyword");
            }
        }

        public bool IsAnythingLoading
        {
            get { return LoadingService.Service.Loading; }
        }

        /// <summary>
        /// The server's total across all pages, as opposed to FamilyCount, which counts only the
        /// items on the current page.
        /// </summary>
        public int ItemsCount
        {
            get { return Model?.ItemsCount ?? 0; }

            set
            {
                MutateModel(() =>
                {
                    Model.ItemsCount = value;
                    OnPropertyChanged("ItemsCount");
                });
            }
        }

        public override string Name { get; } = "Public";
        public ICommand SearchCommand { get; private set; }
        public ICommand ChangeSortCommand { get; private set; }

        public Core.Entities.Domain.SortType[] SortMethods { get; } =
                Enum.GetValues(typeof(Core.Entities.Domain.SortType)).Cast<Core.Entities.Domain.SortType>().ToArray();

        /// <summary>
        /// A plain flag with no change notification. It is sent to the server as FromRibbon and
        /// cleared after one use by SearchCommand or ReSearch.
        /// </summary>
        public bool SearchFromRibbon
        {
            get { return _searchFromRibbon; }
            set
            {
                _searchFromRibbon = value;
            }
        }

        /// <summary>
        /// A null value is ignored. The tab's index in CategoryTree selects the model, because
        /// RefreshCategory adds one model per tab in tree order. Only a category tab triggers a
        /// fetch here. For the search tab the callers fetch, and the notifications below are not
        /// raised.
        /// </summary>
        public CategoryFacade SelectedRootCategory
        {
            get { return _selectedRootCategory; }
            set
            {
                if (value == null) return;
                _selectedRootCategory = value;
                _selectedRootCategory.IsSelected = true;
                SwitchModel(CategoryTree.IndexOf(value));

                if (_selectedRootCategory.CategoryId != SearchTab.CategoryId)
                    RefreshFamilyCollection().ContinueWith(task =>
                    {
                        OnPropertyChanged("SelectedRootCategory");
                        OnPropertyChanged("HasNoFamily");
                    });
            }
        }

        public EntityId SpaceId { get; } = SpaceEntityMixin.PublicId;

        public bool ShowCategoryTree
        {
            get { return _showCategoryTree; }
            set
            {
                _showCategoryTree = value;
                OnPropertyChanged("ShowCategoryTree");
            }
        }

        public List<CategoryFacade> SubCategoryTree
        {
            get { return Model?.CategoryTree; }
        }

        private ICategoryService CategoryService
        {
            get { return _categoryService ?? (_categoryService = Container.GetService<ICategoryService>()); }
        }

        /// <summary>
        /// Re-entry guard for RefreshCategory: a second call while the tree is loading returns at
        /// once.
        /// </summary>
        private bool CategoryTreeLoading { get; set; }
        private IContentService ContentService
        {
            get { return _contentService ?? (_contentService = Container.GetService<IContentService>()); }
        }

        /// <summary>
        /// The tab to return to when the search keyword is cleared.
        /// </summary>
        private CategoryFacade LastVisitCategory { get; set; }
        /// <summary>
        /// Request-time watermarks. If request A starts at t1 and request B at t2 &gt; t1, and B
        /// returns first, A's older RequestTime fails the &gt;= check and its data is dropped.
        /// </summary>
        private DateTime LastCategoryRequestTime { get; set; } = DateTime.MinValue;
        private DateTime LastFamilyCollectionRequestTime { get; set; } = DateTime.MinValue;
        private DateTime LastSearchFamilyCollectionRequestTime { get; set; } = DateTime.MinValue;
        private EntityId PartitionId { get; set; }
        private IPartitionService PartitionService
        {
            get { return _partitionService ?? (_partitionService = Container.GetService<IPartitionService>()); }
        }

        private IPublicSubjectService PublicSubjectService
        {
            get
            {
                return _publicSubjectService ??
                       (_publicSubjectService = Container.GetService<IPublicSubjectService>());
            }
        }

        /// <summary>
        /// One flag guards both the browse load and the search load, so the two never overlap.
        /// </summary>
        private bool RfaListLoading { get; set; }

        /// <summary>
        /// Built once and hidden at first. RefreshCategory appends it as the last tab, so its model
        /// is always the last one added.
        /// </summary>
        private CategoryFacade SearchTab
        {
            get
            {
                return _searchTab ?? (_searchTab = new SearchCategoryFacade(
                    new CategoryEntity(EntityId.InvalidEntityId)
                    {
                        Name = "搜索结果"
                    }, this) {Show = false});
            }
        }

        #endregion

        /// <summary>
        /// A blank keyword does nothing. Otherwise it commits the keyword, clears the sub-category,
        /// and makes the search tab the root, which fetches nothing from the setter. It then loads
        /// the matching categories before the results.
        /// </summary>
        public async Task ReSearch()
        {
            if (string.IsNullOrWhiteSpace(InputtingKeyword)) return;
            if (CategoryTree == null) await RefreshCategory();
            Keyword = InputtingKeyword;
            Model.SelectedCategory = null;
            SelectedRootCategory = SearchTab;
            await RefreshSearchCategories();
            await Search();
            if (SearchFromRibbon) SearchFromRibbon = false;
        }

        public async Task Search()
        {
            if (CategoryTree == null || CategoryTree.Count == 0) return;
            // The current root is remembered unless it is the search tab with a blank keyword.
            // With a keyword on the search tab, LastVisitCategory becomes the search tab itself,
            // and clearing the keyword later falls back to the first tab.
            if (this.SelectedRootCategory?.CategoryId != SearchTab.CategoryId
                || !string.IsNullOrWhiteSpace(Keyword)) LastVisitCategory = SelectedRootCategory;
            SelectedRootCategory = SearchTab;
            SearchTab.Show = true;
            await RefreshSearchFamilyCollection();
            OnPropertyChanged("SubCategoryTree");
        }

        /// <summary>
        /// A Keyword change only copies the value into the input box, without reloading. Any other
        /// filter reloads the list for the current root. A SelectedCategory change under a category
        /// tab loads its subjects first.
        /// </summary>
        protected override async void OnFilterChanged(string filterName)
        {
            if (filterName == "Keyword")
            {
                InputtingKeyword = Keyword;
                return;
            }
            else if(filterName=="SelectedCategory")
            {
                if (SelectedRootCategory.CategoryId != SearchTab.CategoryId)
                {
                    await RefreshSubjects();
                }
            }

            // Object equality decides here, while other checks compare CategoryId.
            if (SearchTab.Equals(SelectedRootCategory))
                await RefreshSearchFamilyCollection();
            else
                await RefreshFamilyCollection();
            OnPropertyChanged("HasSubCategory");
        }

        /// <summary>
        /// Runs after the index changes: it makes the incoming model's families visible and
        /// announces every property derived from the model.
        /// </summary>
        protected override void OnModelSwitched()
        {
            base.OnModelSwitched();
            FamilyCollection?.ForEach(rfa => rfa.Show = true);
            OnPropertyChanged("FamilyCollection");
            OnPropertyChanged("SubCategoryTree");
            OnPropertyChanged("HasSubCategory");
            OnPropertyChanged("FamilyCount");
            OnPropertyChanged("ItemsCount");
            OnPropertyChanged("CurrentPage");
        }

        /// <summary>
        /// Hides the outgoing model's families before the index moves.
        /// </summary>
        protected override void OnModelSwitching()
        {
            FamilyCollection?.ForEach(rfa => rfa.Show = false);
        }

        private void RaiseCanExecuteChanged()
        {
            RaiseCanExecuteChanged(SearchCommand);
        }

        /// <summary>
        /// Fetches the root category tree for the current RevitVersion and drops stale responses.
        /// It builds one tab per child plus the search tab and registers one model per tab before
        /// publishing the tree. Exceptions reach the caller, but the flags are still reset in
        /// finally.
        /// </summary>
        private async Task RefreshCategory()
        {
            if (CategoryTreeLoading) return;
            CategoryTreeLoading = true;
            IsLoading = true;
            try
            {
                var categoryResult = await CategoryService.GetCategory(CategoryService.RootCategoryId, RevitVersion, null, true);
                if (categoryResult.RequestTime >= LastCategoryRequestTime)
                {
                    LastCategoryRequestTime = categoryResult.RequestTime;
                    if (categoryResult.Result == Result.OK)
                    {
                        var tree = new PublicCategoryFacade(categoryResult.Data, this).Children;
                        tree.Add(SearchTab);
                        tree.ForEach(category =>
                        {
                            // Selecting a tab makes it the root and clears the selection flag on
                            // every other tab, so only one tab stays selected.
                            category.SelectionChanged += (o, e) =>
                            {
                                if (category.IsSelected)
                                {
                                    SelectedRootCategory = category;
                                    CategoryTree.Where(c => !c.Equals(category)).ToList().ForEach(c =>
                                    {
                                        c.IsSelected = false;
                                    });
                                }
                            };
                            AddModel(new FamilyListModel(category));
                        });
                        CategoryTree = tree;
                    }
                }
            }
            finally
            {
                IsLoading = false;
                CategoryTreeLoading = false;
                RaiseCanExecuteChanged();
            }
        }

        private async Task RefreshFamilyCollection()
        {
            if (RfaListLoading) return;
            RfaListLoading = true;
            IsLoading = true;
            ShowCategoryTree = true;
            try
            {
                // SelectedCategory is dereferenced directly, so it must be set before a browse
                // load.
                var result = await ContentService.ListAll(SpaceId, PartitionId, new ListContentCriteriaEntity
                {
                    Version = RevitVersion,
                    PageCapacity = PageCapacity,
                    Page = CurrentPage,
                    CategoryId = SelectedCategory.CategoryId,
                    IsParametric = ParametricOnly,
                    Subject = Subject,
                    Sort = Sort,
                    TriggerRegion = "Shop_Gjw"
                });
                if (result.RequestTime >= LastFamilyCollectionRequestTime)
                {
                    LastFamilyCollectionRequestTime = result.RequestTime;
                    if (result.Result == Result.OK)
                    {
                        try
                        {
                            FamilyCollection = result.Data.Select(content => new ContentEntityFacade(content)).ToList();
                            ItemsCount = result.Data.TotalCount;
                        }
                        catch (Exception e)
                        {
                            Error(e);
                        }
                    }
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
            }
        }

        /// <summary>
        /// Categories that match the keyword become the children of the current root, which is the
        /// search tab when ReSearch calls this. The first match is preselected. A failed result
        /// clears the children.
        /// </summary>
        private async Task RefreshSearchCategories()
        {
            try
            {
                var results = await CategoryService.GetCategories(Keyword, RevitVersion);
                if (results.Result == Result.OK)
                {
                    var searchCategories = results.Data.Select(category => new PublicCategoryFacade(category, this))
                        .Cast<CategoryFacade>().ToList();
                    var searchChildCategories = searchCategories.FirstOrDefault() as PublicCategoryFacade;
                    if (searchChildCategories != null) searchChildCategories.IsSelected = true;
                    SelectedRootCategory.Children = searchCategories;
                }
                else
                {
                    SelectedRootCategory.Children = null;
                }
                OnPropertyChanged("HasSubCategory");
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        private async Task RefreshSearchFamilyCollection()
        {
            try
            {
                // The search tab with a blank keyword means leaving the search. The last visited
                // tab is restored, or the first tab when that was the search tab or null, and the
                // search tab is hidden.
                if (SearchTab.IsSelected && string.IsNullOrWhiteSpace(Keyword))
                {
                    SelectedRootCategory = LastVisitCategory?.CategoryId != SearchTab?.CategoryId
                        ? LastVisitCategory
                        : CategoryTree?.FirstOrDefault();
                    SearchTab.Show = false;
                    ShowCategoryTree = true;
                    return;
                }
                if (RfaListLoading) return;
                RfaListLoading = true;
                IsLoading = true;
                try
                {
                    var criteria = new ListContentCriteriaEntity
                    {
                        Version = RevitVersion,
                        Page = CurrentPage,
                        PageCapacity = PageCapacity,
                        Keyword = Keyword,
                        IsParametric = ParametricOnly,
                        Subject = Subject,
                        FromRibbon = SearchFromRibbon,
                        Sort = Sort,
                        TriggerRegion = "Shop_Gjw"
                    };
                    // The category filter is added only for a real id. InvalidEntityId or a
                    // numeric 0 searches all categories.
                    if (SelectedCategory != null && SelectedCategory.CategoryId != EntityId.InvalidEntityId
                        && SelectedCategory.CategoryId.AsInt32()!=0)
                    {
                        criteria.CategoryId = SelectedCategory.CategoryId;
                    }
                    var result = await ContentService.ListAll(SpaceId, PartitionId, criteria);
                    if (result.RequestTime >= LastSearchFamilyCollectionRequestTime)
                    {
                        LastSearchFamilyCollectionRequestTime = result.RequestTime;
                        if (result.Result == Result.OK)
                        {
                            // The search tab is made selected and visible only after a successful
                            // response.
                            SearchTab.IsSelected = true;
                            SearchTab.Show = true;
                            ShowCategoryTree = true;

                            FamilyCollection = result.Data.Select(content => new ContentEntityFacade(content)).ToList();
                            ItemsCount = result.Data.TotalCount;
                            OnPropertyChanged("HasSubCategory");
                        }
                    }
                }
                finally
                {
                    // These resets run whether the request succeeds or throws.
                    IsLoading = false;
                    RfaListLoading = false;
                    RaiseCanExecuteChanged();
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        private async Task RefreshSubjects()
        {
            try
            {
                // Subjects are fetched only for a category without children, that is a leaf.
                if (SelectedCategory.Children == null || SelectedCategory.Children.Count == 0)
                {
                    var subjects = await PublicSubjectService.GetSubjects(new ListSubjectOptions()
                    {
                        CategoryId = SelectedCategory.CategoryId.AsInt32(),
                        IsParametric = ParametricOnly,
                        Version = RevitVersion
                    });
                    // The current Subject is read before SetSubjects and then assigned as the
                    // category's SelectedSubject.
                    var selectedSubject = Subject;
                    SelectedCategory.SetSubjects(subjects);
                    SelectedCategory.SelectedSubject = selectedSubject;
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }
    }
}
