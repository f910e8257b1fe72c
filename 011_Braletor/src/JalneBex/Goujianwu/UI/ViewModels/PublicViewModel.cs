/*
 * Runs a browser of public families: it loads a category tree from a service, gives each root
 * category its own family list model, and pages families for the selected category or for a
 * keyword search. Selecting a root category switches the active model by the category's index in
 * the tree, and then reloads families unless that category is the search tab. Searching moves the
 * selection onto a search tab with id -1, which fetches the matching families and a category tree
 * for those results. Each loader runs an asynchronous request and sets a busy flag that makes
 * later calls skip until the request finishes. A response is discarded if it faulted or is older
 * than the last accepted one, and family responses are also discarded if their paging or filter
 * values no longer match the current ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family;
using Braletor.JalneBex.Goujianwu.Services.Entities.Request;
using Braletor.JalneBex.Goujianwu.Tools.Function;
using Braletor.JalneBex.Goujianwu.UI.Attributes;
using Braletor.JalneBex.Goujianwu.UI.Commands;
using Braletor.JalneBex.Goujianwu.UI.Facades;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;
using Braletor.JalneBex.Goujianwu.UI.Managers;
using Braletor.JalneBex.Goujianwu.UI.Models;
using Braletor.JalneBex.Goujianwu.UI.Providers;
using Braletor.JalneBex.Goujianwu.UI.ViewModels.Abstractions;
using Braletor.JalneBex.Goujianwu.UI.Views;

namespace Braletor.JalneBex.Goujianwu.UI.ViewModels
{
    /// <summary>
    /// Models are added in the same order as the facades in CategoryTree, with the search tab last,
    /// so SwitchModel can select a model by a category's index in the tree.
    /// </summary>
    [TargetView(typeof(PublicView))]
    public class PublicViewModel : FilterViewModel
    {
        private List<CategoryTreeFacade> _categoryTree;
        /// <summary>
        /// Created once by SearchTab and reused, so reference comparisons against it (Equals,
        /// IsSelected) keep referring to one object.
        /// </summary>
        private CategoryTreeFacade _searchTab;
        private CategoryTreeFacade _selectedRootCategory;
        /// <summary>
        /// Chooses whether searches are reported to the service as Ribbon or Pane. SearchCommand
        /// resets it to false.
        /// </summary>
        private bool _searchFromRibbon;

        /// <summary>
        /// While either busy flag is set, the matching loader returns without sending a request, so
        /// calls made during a load are skipped, not queued.
        /// </summary>
        private bool RfaListLoading { get; set; }
        private bool CategoryTreeLoading { get; set; }

        private static IIconProvider IconProvider { get; } = new CategoryIconProvider();
        #region Properties
        /// <summary>
        /// Also notifies SubCategoryTree and HasSubCategory, because bindings to those read the
        /// current model and must update with the tree.
        /// </summary>
        public List<CategoryTreeFacade> CategoryTree
        {
            get { return _categoryTree; }
            set
            {
                _categoryTree = value;
                OnPropertyChanged(nameof(CategoryTree));
                OnPropertyChanged(nameof(SubCategoryTree));
                OnPropertyChanged(nameof(HasSubCategory));
            }
        }
        public List<RfaFileEntityFacade> FamilyCollection
        {
            get { return Model?.Families; }
            set
            {
                // Every item is forced to Show = true, because OnModelSwitching sets Show = false
                // on the list that is being left.
                MutateModel(() =>
                {
                    Model.Families = value;
                    Model.Families.ForEach(rfa =>
                    {
                        if (!rfa.Show) rfa.Show = true;
                    });

                    OnPropertyChanged(nameof(FamilyCollection));
                    OnPropertyChanged(nameof(FamilyCount));
                    OnPropertyChanged(nameof(HasNoFamily));
                });
            }
        }
        /// <summary>
        /// Returns 0 when there is no model or no list.
        /// </summary>
        public int FamilyCount => FamilyCollection?.Count ?? 0;
        public override string Name { get; } = "Public";

        public bool SearchFromRibbon
        {
            get => _searchFromRibbon;
            set
            {
                _searchFromRibbon = value;
            }
        }

        /// <summary>
        /// This is true only while the search tab (id -1) is selected and its list is empty. Other
        /// categories never report it.
        /// </summary>
        public bool HasNoFamily => SelectedRootCategory?.CategoryId == -1 && FamilyCount == 0;
        public bool IsAnythingLoading => LoadingManager.Manager.Loading;
        public int ItemsCount
        {
            get => Model?.ItemsCount ?? 0;
            set
            {
                MutateModel(() =>
                {
                    Model.ItemsCount = value;
                    OnPropertyChanged(nameof(ItemsCount));
                });
            }
        }
        public ICommand SearchCommand { get; private set; }
        public CategoryTreeFacade SelectedRootCategory
        {
            get { return _selectedRootCategory; }
            set
            {
                // A null assignment is ignored, so the previous selection and model stay active.
                if (value == null)
                {
                    return;
                }

                _selectedRootCategory = value;
                _selectedRootCategory.IsSelected = true;
                // If the value is not in CategoryTree, IndexOf returns -1.
                SwitchModel(CategoryTree.IndexOf(value));

                // Families for the search tab come from RefreshSearchFamilyCollection, so the
                // regular fetch is skipped here.
                if (_selectedRootCategory.CategoryId != SearchTab.CategoryId)
                {
                    RefreshFamilyCollection();
                }
                OnPropertyChanged(nameof(SelectedRootCategory));
                OnPropertyChanged(nameof(HasNoFamily));
            }
        }
        public List<CategoryTreeFacade> SubCategoryTree => Model?.CategoryTree;
        public bool HasSubCategory => Model?.CategoryTree != null && Model?.CategoryTree.Count > 0;
        #endregion

        private CategoryTreeFacade SearchTab
        {
            // The id -1 is how HasNoFamily, Search, model setup and selection return tell this tab
            // apart from real categories. It stays hidden until a search returns results.
            get { return _searchTab ?? (_searchTab = new SearchCategoryFacade(new Core.Entities.Business.Category.CategoryEntity { CategoryId = -1, NameZh = "搜索结果", NameEn = "Search Result" }, IconProvider) { Show = false }); }
        }

        /// <summary>
        /// Category to go back to when the keyword is cleared while the search tab is open.
        /// </summary>
        private CategoryTreeFacade LastVisitCategory { get; set; }

        public override void OnInitialized()
        {
            // Search starts from the pane, so the ribbon trigger is cleared. The command is
            // disabled while IsLoading is true. Each loader calls RaiseCanExecuteChanged when it
            // finishes, so the command state is checked again.
            SearchCommand = new DelegateCommand(parameter =>
            {
                SearchFromRibbon = false;
                Research();
            }, parameter => !IsLoading);

            LoadingManager.Manager.LoadingStatusChanged += (o, e) =>
            {
                OnPropertyChanged(nameof(IsAnythingLoading));
            };
        }
        public override void Refresh()
        {
            // The When guard runs this only while the tree is empty, so after the tree has loaded,
            // Refresh does nothing.
            Function.Create("Refresh Public View")
                .When(() => CategoryTree == null || CategoryTree.Count == 0)
                .Monitor()
                .UseLogger(Logger)
                .Try()
                .Run(() =>
                {
                    RefreshCategory(() =>
                    {
                        // With no keyword, selecting the first category fires its SelectionChanged
                        // handler, which sets SelectedRootCategory and loads its families.
                        if (string.IsNullOrWhiteSpace(Keyword))
                        {
                            var first = CategoryTree.FirstOrDefault();
                            if (first != null) first.IsSelected = true;
                        }
                        else
                            Search();
                    });
                });
        }
        public void Research()
        {
            Keyword = Keyword;
            // Clears the current model's selected subcategory, so the new search is not narrowed
            // by the previous one.
            Model.SelectedCategory = null;
            Search();
        }
        public void Search()
        {
            Function.Create("Search")
                .When(() => CategoryTree != null && CategoryTree.Count != 0)
                .Monitor()
                .UseLogger(Logger)
                .Try()
                .Run(() =>
                {
                    // Stores the current category unless the search tab is already open with a
                    // blank keyword. Example: from a category with id 12, searching stores 12.
                    // Searching again on the search tab with a keyword stores the search tab, and
                    // a later blank keyword then falls back to the first category.
                    if (SelectedRootCategory?.CategoryId != SearchTab.CategoryId || !string.IsNullOrWhiteSpace(Keyword)) LastVisitCategory = SelectedRootCategory;
                    // Selecting the search tab switches to its model. The id check in the setter
                    // skips the regular fetch here.
                    SelectedRootCategory = SearchTab;
                    RefreshSearchFamilyCollection(() => OnPropertyChanged(nameof(SubCategoryTree)));
                });
        }

        #region Event Handler
        protected override void OnFilterChanged(string filterName)
        {
            // Filter changes refetch through the loader for the current mode: search results or
            // regular category paging.
            if (Equals(SearchTab, SelectedRootCategory))
                RefreshSearchFamilyCollection();
            else
                RefreshFamilyCollection();
            OnPropertyChanged(nameof(HasSubCategory));
        }
        protected override void OnModelSwitched()
        {
            // Base switching runs first so that FamilyCollection reads the new model before its
            // items are marked shown and the bindings are notified.
            base.OnModelSwitched();
            (FamilyCollection)?.ForEach(rfa => { rfa.Show = true; });
            OnPropertyChanged(nameof(FamilyCollection));
            OnPropertyChanged(nameof(SubCategoryTree));
            OnPropertyChanged(nameof(HasSubCategory));
            OnPropertyChanged(nameof(FamilyCount));
            OnPropertyChanged(nameof(ItemsCount));
            OnPropertyChanged(nameof(CurrentPage));
        }
        protected override void OnModelSwitching()
        {
            FamilyCollection?.ForEach(rfa => rfa.Show = false);
        }
        private void RaiseCanExecuteChanged()
        {
            // Called at the end of every load continuation, whether the load succeeded or failed.
            TryInvoke(() =>
            {
                (SearchCommand as IRaiseCanExecuteChanged)?.RaiseCanExecuteChanged();
            });
        }
        private void RefreshCategory(Action callback = null)
        {
            if (!CategoryTreeLoading)
            {
                CategoryTreeLoading = true;
                IsLoading = true;
                Services.GoujianwuServices.Services.GetPublicCategoryTree(RevitVersion)
                    .ContinueWith(categoryTree =>
                    {
                        // A response is applied only if it did not fault, carries RequestData, and
                        // is not older than the last accepted response. A null result still
                        // advances the timestamp but leaves the tree unchanged.
                        if (!categoryTree.IsFaulted && categoryTree.AsyncState is Tools.Rest.RequestData rd && rd.RequestTime >= LastCategoryRequestTime)
                        {
                            LastCategoryRequestTime = rd.RequestTime;
                            if (categoryTree.Result != null)
                            {
                                RefreshCategoryCallback(categoryTree.Result);
                                callback?.Invoke();
                            }
                        }
                        // Flags are cleared in all cases, including faults, so later refreshes are
                        // not blocked.
                        IsLoading = false;
                        CategoryTreeLoading = false;
                        RaiseCanExecuteChanged();
                    });
            }
        }
        private void RefreshCategoryCallback(List<Core.Entities.Business.Category.CategoryEntity> categoryTree)
        {
            Function.Create(nameof(RefreshCategoryCallback))
                .UseLogger(Logger)
                .QuickInitialize()
                .Run(() =>
                {
                    // Wraps the raw list in a root with id 0 so CategoryTreeFacade builds the
                    // child facades, whose Children become the root list.
                    List<CategoryTreeFacade> categoryTreeFacades = new CategoryTreeFacade(new Core.Entities.Business.Category.CategoryEntity { Children = categoryTree, CategoryId = 0 }, IconProvider).Children;
                    // Added last, so the search tab's model is the last one added, matching its
                    // index in CategoryTree.
                    categoryTreeFacades.Add(SearchTab);
                    categoryTreeFacades.ForEach(category =>
                    {
                        category.SelectionChanged += (o, e) =>
                        {
                            if (category.IsSelected)
                            {
                                SelectedRootCategory = category;
                                // Keeps a single root selected by clearing IsSelected on every
                                // other category.
                                CategoryTree.Where(c => !c.Equals(category)).ToList().ForEach(c => c.IsSelected = false);
                            }
                        };
                        // Parametric-only filtering is enabled only for the search tab's model.
                        FamilyListModel model = new FamilyListModel(category) { EnableParametricOnly = category.CategoryId == SearchTab.CategoryId };
                        AddModel(model);
                    });
                    CategoryTree = categoryTreeFacades;
                });
        }

        private void RefreshFamilyCollection(Action callback = null)
        {
            if (!RfaListLoading)
            {
                RfaListLoading = true;
                IsLoading = true;
                // Requests the current page of the selected subcategory, or an unfiltered page
                // when no subcategory is selected.
                Services.GoujianwuServices.Services.GetPublicRfaFiles(RevitVersion, CurrentPage, SelectedCategory?.CategoryId, PageCapacity, true)
                    .ContinueWith(familyList =>
                    {
                        if (!familyList.IsFaulted && familyList.AsyncState is Tools.Rest.RequestData rd && rd.RequestTime >= LastFamilyCollectionRequestTime)
                        {
                            // The request values are read through dynamic and compared with the
                            // current state. Example: if the request was for page 2 and
                            // CurrentPage is now 3, the response is dropped without updating the
                            // timestamp.
                            dynamic requestData = rd;
                            if (requestData.CategoryId == SelectedCategory?.CategoryId
                                && requestData.CurrentPage == CurrentPage
                                && requestData.PageCapacity == PageCapacity
                                && requestData.RevitVersion == (int)RevitVersion)
                            {
                                LastFamilyCollectionRequestTime = rd.RequestTime;
                                if (familyList.Result != null)
                                {
                                    RefreshFamilyCollectionCallback(familyList.Result);
                                    callback?.Invoke();
                                }
                            }
                        }
                        IsLoading = false;
                        RfaListLoading = false;
                        RaiseCanExecuteChanged();
                    });
            }
        }
        #endregion

        #region Helper Method
        private void RefreshFamilyCollectionCallback(RfaFileCollectionEntity familyList)
        {
            Function.Create("RefreshFamilyCollectionCallback")
                .UseLogger(Logger)
                .Monitor()
                .Try()
                .Run(() =>
                {
                    FamilyCollection = familyList.List.Select(rfa => RfaFileEntityFacade.Create(rfa, false)).ToList();
                    // A missing total count is stored as -1.
                    ItemsCount = familyList.Page.TotalCount ?? -1;
                });
        }

        /// <summary>
        /// Each request stream has its own timestamp. They start at MinValue, so the first response
        /// of each is accepted.
        /// </summary>
        private DateTime LastCategoryRequestTime { get; set; } = DateTime.MinValue;
        private DateTime LastFamilyCollectionRequestTime { get; set; } = DateTime.MinValue;
        private DateTime LastSearchFamilyCollectionRequestTime { get; set; } = DateTime.MinValue;

        private void RefreshSearchFamilyCollection(Action callback = null)
        {
            // A blank keyword on the search tab goes back to LastVisitCategory. If that is null or
            // is the search tab itself, it goes to the first root category instead. Then the tab
            // is hidden.
            if (SearchTab.IsSelected && string.IsNullOrWhiteSpace(Keyword))
            {
                SelectedRootCategory = LastVisitCategory != null && LastVisitCategory.CategoryId != SearchTab.CategoryId ? LastVisitCategory : CategoryTree.FirstOrDefault();
                SearchTab.Show = false;
            }
            else
            {
                if (!RfaListLoading)
                {
                    RfaListLoading = true;
                    IsLoading = true;
                    Services.GoujianwuServices.Services.GetSearchRfaFiles(RevitVersion, CurrentPage, SelectedCategory?.CategoryId, Keyword, ParametricOnly, PageCapacity, false, false, SearchFromRibbon ? Trigger.Ribbon : Trigger.Pane)
                        .ContinueWith(familyList =>
                        {
                            if (!familyList.IsFaulted && familyList.AsyncState is Tools.Rest.RequestData rd && rd.RequestTime >= LastSearchFamilyCollectionRequestTime)
                            {
                                dynamic requestData = rd;
                                // Unlike regular paging, the subcategory id is not compared here,
                                // but the keyword must still match.
                                if (requestData.CurrentPage == CurrentPage
                                    && requestData.Keyword == Keyword
                                    && requestData.PageCapacity == PageCapacity
                                    && requestData.RevitVersion == (int)RevitVersion)
                                {
                                    LastSearchFamilyCollectionRequestTime = rd.RequestTime;
                                    if (familyList.Result != null)
                                    {
                                        // The tab is selected and shown only when results arrive.
                                        // Each result category is given the search tab as its
                                        // parent.
                                        SearchTab.IsSelected = true;
                                        SearchTab.Show = true;
                                        FamilyCollection = ((RfaFileCollectionEntity)familyList.Result).List.Select(rfa => RfaFileEntityFacade.Create(rfa, false)).ToList();
                                        SearchTab.Children = familyList.Result.CategoryTrees.Select(c => new CategoryTreeFacade(c, IconProvider) { Parent = SearchTab }).ToList();
                                        OnPropertyChanged(nameof(HasSubCategory));
                                        ItemsCount = ((RfaFileCollectionEntity)familyList.Result).Page.TotalCount ?? -1;
                                        callback?.Invoke();
                                    }
                                }
                            }
                            IsLoading = false;
                            RfaListLoading = false;
                            RaiseCanExecuteChanged();
                        });
                }
            }
        }
        #endregion
    }
}
