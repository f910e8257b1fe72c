/*
 * Backs the public content view: it holds the filters (category, subject, parametric state,
 * keyword, platform, version, sort, page and page size) and reloads the category tree, the subject
 * list and the paged family list from services when those filters change. Each filter setter calls
 * FireOnFilterChanged, which does nothing while IsHoldingFire is set. Batches of filter changes
 * therefore run inside ProceedWithHoldingFire or HoldFire and trigger at most one reload
 * afterwards. OnFilterChanged decides what to reload from the name of the changed filter.
 * OnInitialized creates the search and sort commands and resolves the partition id used by family
 * requests, so those stay null until it has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Collection;
using Braletor.Goujianwu.Tools.Common;
using Braletor.Goujianwu.Tools.Properties;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Services;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.UI.Views;

namespace Braletor.Goujianwu.UI.ViewModels
{
    [TargetView(typeof(PublicContentView))]
    public class PublicContentModuleViewModel : BaseViewModel, ISpaceViewModel, IRefreshable
    {
        public override string Name { get; } = "Public";

        private ICategoryService _categoryService;
        private List<CategoryFacade> _categoryTree;

        private ICommand _clearFiltrationCommand;
        /// <summary>
        /// Pages are counted from 1. Every filter setter except Sort and CurrentPage itself puts
        /// the page back to 1 under hold, so the reset triggers no reload of its own.
        /// </summary>
        private int _currentPage = 1;
        private IContentService _contentService;
        private List<ContentEntityFacade> _families;

        /// <summary>
        /// Holds the text typed in the search box. It becomes the Keyword filter only when
        /// SearchCommand runs, and it is overwritten with Keyword whenever the Keyword filter
        /// changes.
        /// </summary>
        private string _inputtingKeyword;
        private int _itemsCount;
        private string _keyword;
        private bool?[] _parametricStates;
        /// <summary>
        /// Page size sent with each family request; it is 30 until changed.
        /// </summary>
        private int _pageCapacity = 30;
        private IPartitionService _partitionService;
        private string _platform;
        private IPublicSubjectService _publicSubjectService;
        private string _revitVersion;
        private CategoryFacade _rootCategory;
        private IRuntime _runtime;
        private CategoryFacade _selectedCategory;
        private bool? _selectedParametricState;
        private bool _showCategoryTree;
        private SortType _sort;

        public List<CategoryFacade> CategoryTree
        {
            get { return _categoryTree; }
            set
            {
                _categoryTree = value;
                OnPropertyChanged();
                // HasSubCategory reads RootCategory, so it is re-raised whenever a new tree is
                // assigned.
                OnPropertyChanged(nameof(HasSubCategory));
            }
        }

        public ICommand ChangeSortCommand { get; private set; }

        /// <summary>
        /// Resets every filter except PageCapacity, Platform and RevitVersion inside one hold, so
        /// no setter reloads on its own. It then fires once with an empty name, which falls to the
        /// else branch of OnFilterChanged and refreshes the tree and then the families.
        /// </summary>
        public ICommand ClearFiltrationCommand => _clearFiltrationCommand ??
                                                  (_clearFiltrationCommand =
                                                      new DelegateCommand(parameter =>
                                                      {
                                                          ProceedWithHoldingFire(() =>
                                                          {
                                                              CurrentPage = 1;
                                                              SelectedParametricState = null;
                                                              // Only the subject marked selected in the current
                                                              // category is deselected, before the category
                                                              // switches to the root.
                                                              SubjectFacade selectedSubject = SelectedCategory?.Subjects?.FirstOrDefault(subject => subject.IsSelected);
                                                              if (selectedSubject != null)
                                                                  selectedSubject.IsSelected = false;
                                                              SelectedCategory = RootCategory;
                                                              Keyword = InputtingKeyword = string.Empty;
                                                              Sort = SortType.Publish;
                                                          });
                                                          FireOnFilterChanged(string.Empty);
                                                      }, (Func<object, bool>) null));

        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                OnPropertyChanged();
                // A page change reloads only the family list, not the tree or the subjects.
                FireOnFilterChanged(nameof(CurrentPage));
            }
        }

        public List<ContentEntityFacade> Families
        {
            get { return _families; }
            set
            {
                _families = value;
                // Every facade in the new list is made visible before the view is told that the
                // list changed.
                _families?.ForEach(family => { if (!family.Show) family.Show = true; });
                OnPropertyChanged();
                OnPropertyChanged(nameof(FamilyCount));
                OnPropertyChanged(nameof(HasNoFamily));
            }
        }

        public int FamilyCount => Families?.Count ?? 0;
        /// <summary>
        /// True when the list is null or empty.
        /// </summary>
        public bool HasNoFamily => !(Families?.Any()).GetValueOrDefault();
        public bool HasSubCategory => (RootCategory?.Children?.Any()).GetValueOrDefault();

        public string InputtingKeyword
        {
            get { return _inputtingKeyword; }
            set
            {
                _inputtingKeyword = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Mirrors the global loading service; its change notice comes from the handler subscribed
        /// in OnInitialized.
        /// </summary>
        public bool IsAnythingLoading => LoadingService.Service.Loading;

        public int ItemsCount
        {
            get { return _itemsCount; }
            set
            {
                _itemsCount = value;
                OnPropertyChanged();
            }
        }

        public string Keyword
        {
            get { return _keyword; }
            set
            {
                _keyword = value;
                // The page reset is held so that only the Keyword notice below reloads. That
                // notice also copies the keyword back into InputtingKeyword and refreshes the
                // subjects, the tree and the families.
                ProceedWithHoldingFire(() => CurrentPage = 1);
                FireOnFilterChanged(nameof(Keyword));
                OnPropertyChanged();
            }
        }
        public int PageCapacity
        {
            get { return _pageCapacity; }
            set
            {
                _pageCapacity = value;
                ProceedWithHoldingFire(() => CurrentPage = 1);
                OnPropertyChanged();
                FireOnFilterChanged(nameof(PageCapacity));
            }
        }
        /// <summary>
        /// Options for the parametric filter: null (no filter, the state the clear and search paths
        /// set), true and false. The array is built once and cached.
        /// </summary>
        public bool?[] ParametricStates => _parametricStates ??
                                           (_parametricStates = new bool?[] { null, true, false });

        public string Platform
        {
            // A null or blank value is replaced on read with the host application name from the
            // runtime and stored, so setting it blank falls back to that name.
            get { return string.IsNullOrWhiteSpace(_platform) ? _platform = Runtime.GetAppName() : _platform; }
            set
            {
                _platform = value;
                ProceedWithHoldingFire(() => CurrentPage = 1);
                OnPropertyChanged();
                FireOnFilterChanged(nameof(Platform));
            }
        }

        public string RevitVersion
        {
            // Uses the same fallback as Platform, but with the host application version.
            get { return string.IsNullOrWhiteSpace(_revitVersion) ? _revitVersion = Runtime.GetAppVersion() : _revitVersion; }
            set
            {
                _revitVersion = value;
                ProceedWithHoldingFire(() => CurrentPage = 1);
                OnPropertyChanged();
                FireOnFilterChanged(nameof(RevitVersion));
            }
        }

        public CategoryFacade RootCategory
        {
            get { return _rootCategory; }
            set
            {
                _rootCategory = value;
                OnPropertyChanged();
            }
        }

        public ICommand SearchCommand { get; private set; }

        public CategoryFacade SelectedCategory
        {
            get { return _selectedCategory; }
            set
            {
                _selectedCategory = value;
                // Sets the IsSelected flag of the new category, so the flag matches the choice
                // even when the category is set from code such as Refresh or the clear command.
                if (_selectedCategory != null && !_selectedCategory.IsSelected)
                {
                    _selectedCategory.IsSelected = true;
                }
                ProceedWithHoldingFire(() => CurrentPage = 1);

                OnPropertyChanged();
                // Selecting a category refreshes its subjects and then the family list, but not
                // the tree.
                FireOnFilterChanged(nameof(SelectedCategory));
            }
        }

        public bool? SelectedParametricState
        {
            get { return _selectedParametricState; }
            set
            {
                _selectedParametricState = value;
                ProceedWithHoldingFire(() => CurrentPage = 1);
                OnPropertyChanged();
                FireOnFilterChanged(nameof(SelectedParametricState));
            }
        }

        /// <summary>
        /// Read from the selected category, so it changes with the category and is null when no
        /// category is selected.
        /// </summary>
        public string SelectedSubject => SelectedCategory?.SelectedSubject;

        public bool ShowCategoryTree
        {
            get { return _showCategoryTree; }
            set
            {
                _showCategoryTree = value;
                OnPropertyChanged();
            }
        }

        public SortType Sort
        {
            get { return _sort; }
            set
            {
                _sort = value;
                OnPropertyChanged();
                // Unlike the other filters, a sort change keeps the current page.
                FireOnFilterChanged(nameof(Sort));
            }
        }

        /// <summary>
        /// While this is true, filter setters still store values and raise property notices but
        /// start no reloads.
        /// </summary>
        protected bool IsHoldingFire { get; set; }

        /// <summary>
        /// Services are resolved from the container on first use and cached in their fields.
        /// </summary>
        protected IRuntime Runtime => _runtime ?? (_runtime = Container.GetService<IRuntime>());

        private ICategoryService CategoryService => _categoryService ??
                                                    (_categoryService = Container.GetService<ICategoryService>());

        private bool CategoryTreeLoading { get; set; }
        private IContentService ContentService => _contentService ?? (_contentService = Container.GetService<IContentService>());

        private EntityId PartitionId { get; set; }

        private IPartitionService PartitionService => _partitionService ??
                                                      (_partitionService = Container.GetService<IPartitionService>());

        private IPublicSubjectService PublicSubjectService => _publicSubjectService ??
                                                              (_publicSubjectService = Container.GetService<IPublicSubjectService>());

        public EntityId SpaceId { get; } = SpaceEntityMixin.PublicId;

        private bool RfaListLoading { get; set; }

        /// <summary>
        /// Request times of the last applied responses. Starting at MinValue lets the first
        /// response through.
        /// </summary>
        private DateTime LastCategoryRequestTime { get; set; } = DateTime.MinValue;
        private DateTime LastFamilyCollectionRequestTime { get; set; } = DateTime.MinValue;


        public SortType[] SortMethods { get; } = Enum.GetValues(typeof(SortType)).Cast<SortType>().ToArray();

        /// <summary>
        /// Does nothing while the view is not activated. It loads the tree if none is cached, or
        /// otherwise asks the service to update the categories. If no valid category is selected,
        /// it then selects the root without firing and reloads the families once at the end.
        /// </summary>
        public override async void Refresh()
        {
            if (!ViewPathService.GetIsActivated(View)) return;

            //缓存族库分类
            if (CategoryTree == null || CategoryTree.Count == 0)
            {
                try
                {
                    await GetCategoryTree();
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            }
            else
            {
                await RefreshCategoryTree();
            }

            if (SelectedCategory == null || SelectedCategory.CategoryId == EntityId.InvalidEntityId)
            {
                if (RootCategory != null)
                {
                    // Selecting under hold avoids a second family reload before the one at the
                    // end.
                    ProceedWithHoldingFire(() => SelectedCategory = RootCategory);

                    SelectedCategory.IsExpanded = true;
                    SelectedCategory.IsSelected = true;
                }
            }

            await RefreshFamilyCollection();
        }

        public override void RefreshToFirstPage()
        {
            // The page is reset under HoldFire so that only the following Refresh reloads.
            HoldFire(() => CurrentPage = 1);
            Refresh();
        }

        public override async void OnInitialized()
        {
            // Search resets the page, parametric state, subject, category and sort under hold,
            // then assigns the typed text to Keyword. That setter has no equality check, so a
            // search always fires one Keyword reload, even for an unchanged keyword.
            SearchCommand =
                new DelegateCommand(
                    parameter =>
                    {
                        ProceedWithHoldingFire(
                            () =>
                                ExecuteSearch());
                        Keyword = InputtingKeyword;
                    },
                    parameter => !IsLoading);

            ChangeSortCommand = new DelegateCommand(parameter =>
            {
                // Parameters that are not a SortType are ignored.
                if (parameter is SortType)
                {
                    Sort = (SortType)parameter;
                }
            }, (Func<object, bool>) null);

            LoadingService.Service.LoadingStatusChanged += (o, e) => OnPropertyChanged(nameof(IsAnythingLoading));
            ResultWrapper<IEnumerable<PartitionEntity>> resultWrapper =
                await PartitionService.ListAll(SpaceId);
            // The first partition of the public space is used for all family requests. The id is
            // null when the service returns no data or an empty list.
            PartitionId = resultWrapper.Data?.FirstOrDefault()?.Id;
        }

        /// <summary>
        /// Runs the handler with the hold flag set and clears the flag afterwards, even if it was
        /// already set before. Exceptions are logged and not rethrown, so the flag is also cleared
        /// after a failure.
        /// </summary>
        protected async Task HoldFire([NotNull] Func<Task> handler)
        {
            IsHoldingFire = true;
            try
            {
                await handler.Invoke();
            }
            catch (Exception ex)
            {
                Error(ex);
            }
            IsHoldingFire = false;
        }

        protected void HoldFire([NotNull] Action handler)
        {
            IsHoldingFire = true;
            try
            {
                handler.Invoke();
            }
            catch (Exception ex)
            {
                Error(ex);
            }
            IsHoldingFire = false;
        }

        /// <summary>
        /// Category, parametric-state and keyword changes also refresh the subjects. Category,
        /// page-size and page changes reload only the families. Any other name, including the empty
        /// one from the clear command, refreshes the tree first and then the families; a Platform
        /// change, for example, skips the subjects and runs the tree and then the families.
        /// </summary>
        protected async void OnFilterChanged(string filterName)
        {
            if (filterName == nameof(Keyword))
                InputtingKeyword = Keyword;
            if (filterName == nameof(SelectedCategory) || filterName == nameof(SelectedParametricState) ||
                filterName == nameof(Keyword))
            {
                ProceedWithHoldingFire(async () => { await RefreshSubjects(); });
            }
            if (filterName == nameof(SelectedCategory) || filterName == nameof(PageCapacity) ||
                filterName == nameof(CurrentPage))
            {
                await RefreshFamilyCollection();
            }
            else
            {
                await RefreshCategoryTree();
                await RefreshFamilyCollection();
                OnPropertyChanged(nameof(HasSubCategory));
            }
        }


        private void RaiseCanExecuteChanged()
        {
            RaiseCanExecuteChanged(SearchCommand);
        }

        private void FireOnFilterChanged(string filterName)
        {
            if (IsHoldingFire)
                return;
            OnFilterChanged(filterName);
        }


        /// <summary>
        /// A call made while another is loading returns at once. The root's name is replaced with a
        /// fixed label, and the tree list holds only the root. A failed or outdated response leaves
        /// the existing tree as it was.
        /// </summary>
        private async Task GetCategoryTree()
        {
            if (CategoryTreeLoading) return;
            CategoryTreeLoading = true;
            IsLoading = true;
            ResultWrapper<ICategory> resultWrapper =
                 await CategoryService.GetCategory(CategoryService.RootCategoryId, RevitVersion, Platform, true);
            // Outdated responses are dropped. If the reply to a later request (time t2) was
            // applied first, a reply to an earlier one (t1 < t2) is skipped.
            if (resultWrapper.RequestTime >= LastCategoryRequestTime)
            {
                LastCategoryRequestTime = resultWrapper.RequestTime;
                if (resultWrapper.Result == Result.Success)
                {
                    resultWrapper.Data.Name = "全部构件";
                    // Every node carries the command its tree button runs to select it.
                    RootCategory = new PublicCategoryFacade(resultWrapper.Data, this,
                        new DelegateCommand(parameter => SelectedCategory = (CategoryFacade)parameter));
                    CategoryTree = new List<CategoryFacade> { RootCategory };
                }
            }

            IsLoading = false;
            CategoryTreeLoading = false;
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// If a hold is already active, the action just runs and the flag is left for the outer
        /// holder to clear; otherwise the flag is set for the action's duration. This nesting lets
        /// setters that reset the page run inside a batch without ending it.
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

        /// <summary>
        /// Passes the current filters and the root's id to the service; the tree list itself is not
        /// reassigned here.
        /// </summary>
        private async Task RefreshCategoryTree()
        {
            await CategoryService.UpdateCategories(RootCategory?.CategoryId, SelectedParametricState, Keyword, SelectedSubject,
                Platform, RevitVersion);
        }

        /// <summary>
        /// A call made while another is in progress returns without requesting. Results and the
        /// total count are applied only when the response is current and successful. The finally
        /// block clears the loading flags and re-queries SearchCommand whatever the outcome.
        /// </summary>
        private async Task RefreshFamilyCollection()
        {
            if (RfaListLoading)
                return;
            RfaListLoading = true;
            IsLoading = true;
            ShowCategoryTree = true;
            try
            {
                ResultWrapper<ContentCollectionEntity> resultWrapper = await ContentService.ListAll(SpaceId, PartitionId,
                    new ListContentCriteriaEntity
                    {
                        CategoryId = SelectedCategory?.CategoryId,
                        IsParametric = SelectedParametricState,
                        Keyword = Keyword,
                        Page = CurrentPage,
                        PageCapacity = PageCapacity,
                        Platform = Platform,
                        Sort = Sort,
                        Subject = SelectedSubject,
                        Version = RevitVersion,
                        TriggerRegion = "Shop_Gjw"
                    });
                if (resultWrapper.RequestTime >= LastFamilyCollectionRequestTime)
                {
                    LastFamilyCollectionRequestTime = resultWrapper.RequestTime;
                    if (resultWrapper.Result == Result.Success)
                    {
                        try
                        {
                            Families = resultWrapper
                                .Data.Select(content => new ContentEntityFacade(content)).ToList();
                            // ItemsCount takes the server's total count, whereas FamilyCount
                            // counts only the facades on this page.
                            ItemsCount = resultWrapper.Data.TotalCount;
                        }
                        catch (Exception ex)
                        {
                            Error(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
            finally
            {
                IsLoading = false;
                RfaListLoading = false;
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Only leaf categories, those with no children, get a subject list. The selected subject
        /// is read before SetSubjects and written back afterwards, so replacing the list keeps the
        /// previous choice.
        /// </summary>
        private async Task RefreshSubjects()
        {
            try
            {
                if (SelectedCategory.Children == null || SelectedCategory.Children.Count == 0)
                {
                    string[] subjects = await PublicSubjectService.GetSubjects(new ListSubjectOptions
                    {
                        CategoryId = SelectedCategory.CategoryId.AsInt32(),
                        IsParametric = SelectedParametricState,
                        Keyword = Keyword,
                        Platform = Platform,
                        Version =RevitVersion
                    });
                    string lastSelectedSubject = SelectedSubject;
                    SelectedCategory.SetSubjects(subjects);
                    SelectedCategory.SelectedSubject = lastSelectedSubject;
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }


        /// <summary>
        /// Performs the same reset as the clear command except for the keyword, which the search
        /// command sets right after; the caller runs this under hold.
        /// </summary>
        private void ExecuteSearch()
        {
            CurrentPage = 1;
            SelectedParametricState = null;
            SubjectFacade selectedSubject = SelectedCategory?.Subjects?.FirstOrDefault(subject => subject.IsSelected);
            if (selectedSubject != null)
                selectedSubject.IsSelected = false;
            SelectedCategory = RootCategory;
            Sort = SortType.Publish;
        }
    }
}
