/*
 * Drives the collected-items list of one space (SpaceEntityMixin.CollectedId). It loads a category
 * tree and a page of content items from the services, and it keeps the user's filters: keyword,
 * category, subject, sort, page, page size, platform and version. It also builds the action bar
 * for the current selection. Each filter setter calls FireOnFilterChanged, which runs
 * OnFilterChanged to refresh subjects, the category tree and the item page. While IsHoldingFire is
 * set, a group of setters can change state without each one reloading, and the caller then fires
 * one change. Loaded items are wrapped in ContentEntityFacade objects whose SelectionChanged
 * events fill SelectedFamilies, which RefreshOperations reads to choose the bar's operations.
 */
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Authentication;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Events;
using Braletor.Goujianwu.Tools.Properties;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Services;
using Braletor.Goujianwu.UI.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;

namespace Braletor.Goujianwu.UI.ViewModels
{
    [TargetView(typeof (CollectedView))]
    public class CollectedViewModel : BaseViewModel, ISpaceViewModel, IViewModel, IRefreshable
    {
        /// <summary>
        /// Each of the four bar operations is built on the first read of its property and cached in
        /// its field, so RefreshOperations adds the same instances every time.
        /// </summary>
        private OperationEntity _anticollectOperationEntity;

        private OperationEntity[] _barActiveOperations;

        private List<CategoryFacade> _categoryTree;

        /// <summary>
        /// Commands are created on the first read of their property and cached in these fields.
        /// </summary>
        private ICommand _changeSortCommand;

        private ICommand _checkAllCommand;

        private ICommand _clearFiltrationCommand;

        /// <summary>
        /// Page numbers start at 1. Every filter setter except Sort and CurrentPage itself puts
        /// this back to 1 under a hold.
        /// </summary>
        private int _currentPage = 1;

        private OperationEntity _downloadOperationEntity;

        private List<ContentEntityFacade> _families;

        private FeedBackParameters _feedBackParameters;

        private string _inputtingKeyword;

        /// <summary>
        /// Stays null until first set, and IsAllChecked reads null as false.
        /// </summary>
        private bool? _isAllChecked;

        private bool _isLogin;

        private List<object> _items;

        private int _itemsCount;

        private string _keyword;

        /// <summary>
        /// Number of items asked for per page, sent as PageCapacity in the list request.
        /// </summary>
        private int _pageCapacity = 30;

        private OperationEntity _placeOperationEntity;

        private string _platform;

        private ICommand _refreshCommand;

        private string _revitVersion;

        private CategoryFacade _rootCategory;

        private ICommand _searchCommand;

        private CategoryFacade _selectedCategory;

        private List<ContentEntityFacade> _selectedFamilies;

        private bool _showCategoryTree;

        private SortType _sort;

        private OperationEntity _viewdetailOperationEntity;

        public OperationEntity AnticollectOperationEntity
        {
            get
            {
                // Later reads return the cached instance, so its command is created only once.
                var cached = this._anticollectOperationEntity;
                if (cached != null)
                {
                    return cached;
                }
                OperationEntity operationEntity = new OperationEntity
                {
                    Command =
                        new CommandEntity(
                            new DelegateCommand(async delegate (object parameter)
                        {
                            try
                            {
                                // Only a successful check that reports the user as logged out
                                // shows the login dialog, with BatchRemoveCollected passed as an
                                // action. A logged-in user, or a check that did not succeed, goes
                                // straight to removal.
                                ResultWrapper<bool> resultWrapper = await this.UserService.IsUserLoggedIn();
                                if (resultWrapper.Result == Result.Success && !resultWrapper.Data)
                                {
                                    this.ViewService.ShowLoginDialog(true, new Action(this.BatchRemoveCollected), null);
                                }
                                else
                                {
                                    this.BatchRemoveCollected();
                                }
                            }
                            catch (Exception ex)
                            {
                                // Failures inside BatchRemoveCollected do not reach this handler,
                                // because it is an async void method.
                                this.Error(ex);
                                this.ViewService.NotifyError("取消收藏失败");
                            }
                        }, null)),
                    Height = 24.0,
                    Width = 64.0,
                    Description = "取消收藏",
                    Header = "取消收藏"
                };
                operationEntity.Backgrounds = new BrushState
                {
                    Active = new SolidColorBrush(Color.FromArgb(255, 57, 233, 219)),
                    Normal = new SolidColorBrush(Color.FromArgb(255, 250, 250, 255))
                };
                operationEntity.BorderBrushes =
                    new BrushState(new SolidColorBrush(Color.FromArgb(255, 210, 215, 220)));
                // Thickness takes left, top, right, bottom, so only the right edge gets a one-unit
                // border.
                operationEntity.BorderThickness = new System.Windows.Thickness(0.0, 0.0, 1.0, 0.0);
                return this._anticollectOperationEntity = operationEntity;
            }
        }

        public OperationEntity[] BarActiveOperations
        {
            get { return this._barActiveOperations; }
            private set
            {
                this._barActiveOperations = value;
                // HasOperations is derived from this array, so it is notified together with it.
                this.OnPropertyChanged("BarActiveOperations");
                this.OnPropertyChanged("HasOperations");
            }
        }

        public List<CategoryFacade> CategoryTree
        {
            get { return this._categoryTree; }
            set
            {
                this._categoryTree = value;
                // HasSubCategory reads RootCategory's children. GetCategoryTree sets RootCategory
                // just before this, so this notice picks up the new root.
                this.OnPropertyChanged("CategoryTree");
                this.OnPropertyChanged("HasSubCategory");
            }
        }

        /// <summary>
        /// Origin of the current search. It is sent once with the next list-query tracking event,
        /// after which RefreshFamilyCollection clears it.
        /// </summary>
        public string AnalyzeSource
        {
            get; set; }

        public ICommand ChangeSortCommand
        {
            get
            {
                return this._changeSortCommand ??
                       (this._changeSortCommand = new DelegateCommand(delegate (object parameter)
                       {
                           SortType sort;
                           // Parameters that are not a SortType are ignored, so the sort stays as
                           // it is.
                           if (parameter is SortType)
                           {
                               sort = (SortType)parameter;
                               this.Sort = sort;
                           }
                       }, null));
            }
        }

        public ICommand CheckAllCommand
        {
            get
            {
                return this._checkAllCommand ?? (this._checkAllCommand = new DelegateCommand(delegate (object parameter)
                {
                    // Applies the current IsAllChecked value to every loaded item: true selects
                    // all, false clears all. The return below keeps the clearing loop from running
                    // after a select-all. Families must be loaded for either branch to run.
                    if (this.IsAllChecked)
                    {
                        using (List<ContentEntityFacade>.Enumerator enumerator = this.Families.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                ContentEntityFacade current = enumerator.Current;
                                current.IsSelected = true;
                            }
                            return;
                        }
                    }
                    foreach (ContentEntityFacade current2 in this.Families)
                    {
                        current2.IsSelected = false;
                    }
                }, null));
            }
        }

        public ICommand ClearFiltrationCommand
        {
            get
            {
                return this._clearFiltrationCommand ??
                       (this._clearFiltrationCommand = new DelegateCommand(delegate
                       {
                           // All five resets run under one hold, so none of their setters triggers
                           // a reload. The single Keyword change fired after the hold refreshes
                           // subjects, the category tree and the item page once.
                           this.ProceedWithHoldingFire(delegate
                           {
                               this.CurrentPage = 1;
                               // Any subject chosen in the category being left is cleared before
                               // the root category is selected.
                               var selectedSubject = this.SelectedCategory?.Subjects?.FirstOrDefault((SubjectFacade subject) =>
                               {
                                   return subject.IsSelected;
                               });
                               if (selectedSubject != null)
                               {
                                   selectedSubject.IsSelected = false;
                               }
                               this.SelectedCategory = this.RootCategory;
                               // Both the applied keyword and the search box text become empty.
                               // Keyword's setter also updates FeedBackParameters.Title.
                               this.Keyword = (this.InputtingKeyword = string.Empty);
                               this.Sort = SortType.ByDownloads;
                           });
                           this.FireOnFilterChanged("Keyword");
                       }, null));
            }
        }

        public int CurrentPage
        {
            get { return this._currentPage; }
            set
            {
                // Setting the page on its own fires a filter change and therefore a reload. Other
                // setters assign it under a hold so that only their own change causes the reload.
                this._currentPage = value;
                this.OnPropertyChanged("CurrentPage");
                this.FireOnFilterChanged("CurrentPage");
            }
        }

        public OperationEntity DownloadOperationEntity
        {
            get
            {
                var cached = this._downloadOperationEntity;
                if (cached != null)
                {
                    return cached;
                }
                // No command is set here. RefreshOperations attaches one, with empty sub-items,
                // each time a single available item is selected.
                OperationEntity operationEntity = new OperationEntity
                {
                    Height = new System.Double?(24.0),
                    Width = new System.Double?(24.0),
                    Description = "下载",
                    Header = "下载",
                    Backgrounds = new BrushState
                    {
                        Active = new SolidColorBrush(Color.FromArgb(255, 57, 233, 219)),
                        Normal = new SolidColorBrush(Color.FromArgb(255, 250, 250, 255))
                    },
                    BorderBrushes = new BrushState(new SolidColorBrush(Color.FromArgb(255, 210, 215, 220))),
                    BorderThickness = new System.Windows.Thickness(0.0, 0.0, 1.0, 0.0),
                    SubItems = new OperationEntity[0]
                };
                return this._downloadOperationEntity = operationEntity;
            }
        }

        public List<ContentEntityFacade> Families
        {
            get { return this._families; }
            set
            {
                this._families = value;
                // Every item in a new list is made visible. The count and empty-state properties
                // derived from Families are notified with it.
                this.Families?.ForEach(delegate (ContentEntityFacade family)
                {
                    if (!family.Show)
                    {
                        family.Show = true;
                    }
                });
                this.OnPropertyChanged("Families");
                this.OnPropertyChanged("FamilyCount");
                this.OnPropertyChanged("HasNoFamily");
                this.OnPropertyChanged("HasContents");
            }
        }

        public int FamilyCount
        {
            // Counts only the items on the loaded page. ItemsCount holds the server's total across
            // pages.
            get { return this.Families?.Count ?? 0; }
        }

        public ICommand FeedBackCommand { get; } = new FeedBackCommand();

        public FeedBackParameters FeedBackParameters
        {
            get
            {
                // Created on the first read with the keyword of that moment. The Keyword setter
                // keeps Title in step afterwards.
                return this._feedBackParameters ?? (this._feedBackParameters = new FeedBackParameters
                {
                    FeedbackType = "3",
                    TriggerRegion = "Desktop_Search_Result_None",
                    Title = this.Keyword
                });
            }
            set
            {
                this._feedBackParameters = value;
                OnPropertyChanged(nameof(FeedBackParameters));
            }
        }

        public bool HasNoFamily
        {
            // True both when no list is loaded (null) and when the loaded page is empty.
            get { return !(this.Families?.Any() ?? false); }
        }

        public bool HasContents
        {
            get { return !this.HasNoFamily; }
        }

        public bool HasOperations
        {
            get { return this.BarActiveOperations != null && this.BarActiveOperations.Length != 0; }
        }

        public bool HasSubCategory
        {
            // False when there is no root or the root has no children.
            get { return this.RootCategory?.Children?.Any() ?? false; }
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

        public bool IsAllChecked
        {
            get
            {
                return this._isAllChecked ?? false;
            }
            set
            {
                this._isAllChecked = new bool?(value);
                this.OnPropertyChanged("IsAllChecked");
            }
        }

        public bool IsAnythingLoading
        {
            // Reads a loading flag shared through LoadingService. OnInitialized subscribes to its
            // change event to raise this property's notice.
            get { return LoadingService.Service.Loading; }
        }

        public bool IsLogin
        {
            get { return this._isLogin; }
            set
            {
                this._isLogin = value;
                this.OnPropertyChanged("IsLogin");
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
            get { return _itemsCount; }
            set
            {
                _itemsCount = value;
                OnPropertyChanged(nameof(ItemsCount));
            }
        }

        public string Keyword
        {
            get { return this._keyword; }
            set
            {
                // The page is reset inside a hold so CurrentPage does not fire its own reload, and
                // the one Keyword change below reloads with page 1. There is no equality check, so
                // running a search with unchanged text still reloads.
                this._keyword = value;
                this.ProceedWithHoldingFire(() =>
                {
                    this.CurrentPage = 1;
                });
                this.FireOnFilterChanged("Keyword");
                this.OnPropertyChanged("Keyword");
                // Reading FeedBackParameters creates it if needed, so Title is written to an
                // existing object.
                FeedBackParameters.Title = _keyword;
                OnPropertyChanged(nameof(FeedBackParameters));
            }
        }

        public override string Name
        {
            get; }

        public int PageCapacity
        {
            get { return this._pageCapacity; }
            set
            {
                this._pageCapacity = value;
                // Same pattern as Keyword: the page goes back to 1 without a reload of its own,
                // and then one PageCapacity change reloads.
                this.ProceedWithHoldingFire(() =>
                {
                    this.CurrentPage = 1;
                });
                this.OnPropertyChanged("PageCapacity");
                this.FireOnFilterChanged("PageCapacity");
            }
        }

        public OperationEntity PlaceOperationEntity
        {
            get
            {
                var cached = this._placeOperationEntity;
                if (cached != null)
                {
                    return cached;
                }
                OperationEntity operationEntity = new OperationEntity
                {
                    Command =
                        new CommandEntity(
                            new DelegateCommand(
                                delegate(object parameter)
                                {
                                    // CanExecute below allows this only when exactly one item is
                                    // selected, so index 0 is that item.
                                    this.SelectedFamilies[0].PlaceCommand.Execute(null);
                                },
                                (object parameter) => this.SelectedFamilies?.Count == 1)),
                    Height = new System.Double?(24.0),
                    Width = new System.Double?(24.0),
                    Description = "布置",
                    Header = "布置",
                    Backgrounds = new BrushState
                    {
                        Active = new SolidColorBrush(Color.FromArgb(255, 57, 233, 219)),
                        Normal = new SolidColorBrush(Color.FromArgb(255, 250, 250, 255))
                    }
                };
                operationEntity.BorderBrushes =
                    new BrushState(new SolidColorBrush(Color.FromArgb(255, 210, 215, 220)));
                operationEntity.BorderThickness = new System.Windows.Thickness(0.0, 0.0, 1.0, 0.0);
                return this._placeOperationEntity = operationEntity;
            }
        }

        public string Platform
        {
            get
            {
                // A blank or null value falls back to the runtime's application name, which is
                // then cached in the field. Setting a blank value therefore reverts to that name
                // on the next read.
                return !string.IsNullOrWhiteSpace(this._platform)
                    ? this._platform
                    : (this._platform = this.Runtime.GetAppName());
            }
            set
            {
                this._platform = value;
                this.ProceedWithHoldingFire(() =>
                {
                    this.CurrentPage = 1;
                });
                this.OnPropertyChanged("Platform");
                this.FireOnFilterChanged("Platform");
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return this._refreshCommand ?? (this._refreshCommand = new DelegateCommand(async delegate (object parameter)
                {
                    // The category tree is updated before the item list is reloaded, and each step
                    // is awaited in turn.
                    await this.RefreshCategoryTree();
                    await this.RefreshFamilyCollection();
                }, null));
            }
        }

        /// <summary>
        /// Services are looked up from Container on every access rather than held in fields.
        /// </summary>
        public IRevitInfoService RevitInfoService
        {
            get { return this.Container.GetService<IRevitInfoService>(); }
        }

        public string RevitVersion
        {
            get
            {
                // As with Platform, a blank value falls back to the runtime's application version
                // and caches it.
                return !string.IsNullOrWhiteSpace(this._revitVersion)
                    ? this._revitVersion
                    : (this._revitVersion = this.Runtime.GetAppVersion());
            }
            set
            {
                this._revitVersion = value;
                this.ProceedWithHoldingFire(() =>
                {
                    this.CurrentPage = 1;
                });
                this.OnPropertyChanged("RevitVersion");
                this.FireOnFilterChanged("RevitVersion");
            }
        }

        public CategoryFacade RootCategory
        {
            get { return this._rootCategory; }
            set
            {
                this._rootCategory = value;
                this.OnPropertyChanged("RootCategory");
            }
        }

        /// <summary>
        /// Set when the search is asked for from the ribbon's search box.
        /// </summary>
        public bool SearchFromRibbon { get; set; }

        public ICommand SearchCommand
        {
            get
            {
                // The command can run only while IsLoading is false. GetCategoryTree and
                // RefreshFamilyCollection raise CanExecuteChanged after clearing IsLoading.
                return this._searchCommand ?? (this._searchCommand = new DelegateCommand(delegate (object parameter)
                {
                    // Page, subject, category and sort are reset under a hold without reloading.
                    // Assigning Keyword afterwards, outside the hold, fires the one change that
                    // reloads everything. Unlike ClearFiltrationCommand, this keeps the typed text
                    // and applies it as the keyword.
                    this.ProceedWithHoldingFire(delegate
                    {
                        this.CurrentPage = 1;
                        var selectedSubject = this.SelectedCategory?.Subjects?.FirstOrDefault((SubjectFacade subject) =>
                        {
                            return subject.IsSelected;
                        });
                        if (selectedSubject != null)
                        {
                            selectedSubject.IsSelected = false;
                        }
                        this.SelectedCategory = this.RootCategory;
                        this.Sort = SortType.ByDownloads;
                    });
                    this.Keyword = this.InputtingKeyword;
                }, (object parameter) => !this.IsLoading));
            }
        }

        /// <summary>
        /// Searches the keyword being input again (as the search button does).
        /// </summary>
        public void ReSearch()
        {
            this.SearchCommand.Execute(null);
        }

        public CategoryFacade SelectedCategory
        {
            get { return this._selectedCategory; }
            set
            {
                // Reassigning the same category (by Equals) only raises the property notice. It
                // does not mark the category, reset the page or reload.
                if (object.Equals(this._selectedCategory, value))
                {
                    this._selectedCategory = value;
                    this.OnPropertyChanged("SelectedCategory");
                    return;
                }
                this._selectedCategory = value;
                // A newly chosen category is marked selected. The check avoids writing IsSelected
                // when it is already true.
                if (this._selectedCategory != null && !this._selectedCategory.IsSelected)
                {
                    this._selectedCategory.IsSelected = true;
                }
                this.ProceedWithHoldingFire(() =>
                {
                    this.CurrentPage = 1;
                });
                this.OnPropertyChanged("SelectedCategory");
                this.FireOnFilterChanged("SelectedCategory");
            }
        }

        public List<ContentEntityFacade> SelectedFamilies
        {
            // Never returns null: an empty list is created on the first read, or again after the
            // list is set to null.
            get { return this._selectedFamilies ?? (this._selectedFamilies = new List<ContentEntityFacade>()); }
            set
            {
                this._selectedFamilies = value;
                this.OnPropertyChanged("SelectedFamilies");
            }
        }

        public string SelectedSubject
        {
            // Null when no category is selected. It is sent as the Subject filter in the
            // category-update and list requests.
            get { return this.SelectedCategory?.SelectedSubject; }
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

        public SortType Sort
        {
            get { return this._sort; }
            set
            {
                // Unlike the other filters, Sort does not reset the page, so changing it reloads
                // the current page.
                this._sort = value;
                this.OnPropertyChanged("Sort");
                this.FireOnFilterChanged("Sort");
            }
        }

        public SortType[] SortMethods
        {
            get;
        }

        public EntityId SpaceId
        {
            // The partition, category and content-list calls in this class use this fixed id.
            get;
        } = SpaceEntityMixin.CollectedId;

        public OperationEntity ViewdetailOperationEntity
        {
            get
            {
                var cached = this._viewdetailOperationEntity;
                if (cached != null)
                {
                    return cached;
                }
                OperationEntity operationEntity = new OperationEntity
                {
                    Command =
                        new CommandEntity(
                            new DelegateCommand(
                                delegate(object parameter)
                                {
                                    // As with placing, CanExecute limits this to a selection of
                                    // exactly one, so index 0 is that item.
                                    this.SelectedFamilies[0].ViewDetailCommand.Execute(null);
                                },
                                (object parameter) => this.SelectedFamilies?.Count == 1)),
                    Height = new System.Double?(24.0),
                    Width = new System.Double?(24.0),
                    Description = "查看详情",
                    Header = "查看详情",
                    Backgrounds = new BrushState
                    {
                        Active = new SolidColorBrush(Color.FromArgb(255, 57, 233, 219)),
                        Normal = new SolidColorBrush(Color.FromArgb(255, 250, 250, 255))
                    }
                };
                operationEntity.BorderBrushes =
                    new BrushState(new SolidColorBrush(Color.FromArgb(255, 210, 215, 220)));
                operationEntity.BorderThickness = new System.Windows.Thickness(0.0, 0.0, 1.0, 0.0);
                return this._viewdetailOperationEntity = operationEntity;
            }
        }

        /// <summary>
        /// True while a group of changes is being made. FireOnFilterChanged does nothing while it
        /// is set.
        /// </summary>
        protected bool IsHoldingFire
        {
            get; set; }

        protected IRuntime Runtime
        {
            get { return this.Container.GetService<IRuntime>(); }
        }

        private IAnalyzeService AnalyzeService
        {
            get { return this.Container.GetService<IAnalyzeService>(); }
        }

        private IApplicationService ApplicationService
        {
            get { return this.Container.GetService<IApplicationService>(); }
        }

        private ICategoryService CategoryService
        {
            get { return this.Container.GetService<ICategoryService>(); }
        }

        /// <summary>
        /// Guards GetCategoryTree: a call made while a tree request is running returns at once.
        /// </summary>
        private bool CategoryTreeLoading
        {
            get; set; }

        private IContentApplyService ContentApplyService
        {
            get { return this.Container.GetService<IContentApplyService>(); }
        }

        private IContentService ContentService
        {
            get { return this.Container.GetService<IContentService>(); }
        }

        /// <summary>
        /// Highest request sequence applied so far for the category tree. A response with a lower
        /// sequence is discarded.
        /// </summary>
        private int LastCategoryRequestSequence
        {
            get; set; }

        private int LastFamilyCollectionRequestSequence
        {
            get; set; }

        /// <summary>
        /// Id of the first partition of the space, set in OnInitialized and passed to the content
        /// list request.
        /// </summary>
        private EntityId PartitionId
        {
            get; set; }

        private IPartitionService PartitionService
        {
            get { return this.Container.GetService<IPartitionService>(); }
        }

        private IPublicSubjectService PublicSubjectService
        {
            get { return this.Container.GetService<IPublicSubjectService>(); }
        }

        /// <summary>
        /// Guards RefreshFamilyCollection: a call made while a list load is running returns at once
        /// without loading.
        /// </summary>
        private bool RfaListLoading
        {
            get; set; }

        private EntityId RootCategoryId
        {
            get;
        }

        private ISpaceService SpaceService
        {
            get { return this.Container.GetService<ISpaceService>(); }
        }

        private IUserService UserService
        {
            get { return this.Container.GetService<IUserService>(); }
        }

        private IViewService ViewService
        {
            get { return this.Container.GetService<IViewService>(); }
        }

        public override async void Refresh(bool force = true)
        {
            // Nothing is loaded while the view is not activated.
            if (!ViewPathService.GetIsActivated(this.View))
            {
                return;
            }
            // A full rebuild happens when forced or when no tree is loaded yet. Otherwise the
            // existing tree is only updated through the service.
            if ((this.CategoryTree == null || this.CategoryTree.Count == 0) || force)
            {
                try
                {
                    await this.GetCategoryTree();
                    // The root is selected under a hold so the setter does not start its own
                    // reload. The item list is loaded once at the end of this method.
                    this.ProceedWithHoldingFire(delegate
                    {
                        this.SelectedCategory = this.RootCategory;
                    });
                    this.SelectedCategory.IsExpanded = true;
                    this.SelectedCategory.IsSelected = true;
                }
                catch (Exception exception)
                {
                    this.Error(exception);
                }
            }
            else
            {
                await this.RefreshCategoryTree();
                // After an update, the selection is reset to the root only if none is set or it
                // carries the invalid id. A valid selection is kept.
                if (this.SelectedCategory == null || this.SelectedCategory.CategoryId == EntityId.InvalidEntityId)
                {
                    if (this.RootCategory != null)
                    {
                        this.ProceedWithHoldingFire(delegate
                        {
                            this.SelectedCategory = this.RootCategory;
                        });
                        this.SelectedCategory.IsExpanded = true;
                        this.SelectedCategory.IsSelected = true;
                    }
                }
            }
            // Both branches end here, so every refresh of an active view reloads the item page
            // with the current filters.
            await this.RefreshFamilyCollection();
        }

        public override void RefreshToFirstPage()
        {
            // The page reset runs under a hold so it does not reload on its own. Refresh then
            // reloads page 1.
            this.HoldFire(() =>
            {
                this.CurrentPage = 1;
            });
            this.Refresh(true);
        }

        public override async void OnInitialized()
        {
            // Keeps views bound to IsAnythingLoading in step with the shared loading state.
            LoadingService.Service.LoadingStatusChanged += (o, e) =>
            {
                this.OnPropertyChanged("IsAnythingLoading");
            };
            ResultWrapper<IEnumerable<PartitionEntity>> resultWrapper = await this.PartitionService.ListAll(SpaceId);
            // Null when the call returns no data or no partitions.
            this.PartitionId = resultWrapper.Data?.FirstOrDefault()?.Id;
        }

        public void RefreshOperations()
        {
            try
            {
                List<OperationEntity> list = new List<OperationEntity>();
                // No selection gives an empty bar. One available item gives place, download,
                // AnticollectOperationEntity and view-detail. One unavailable item, or several
                // items, give AnticollectOperationEntity alone. For example, selecting a second
                // item shrinks the bar from four operations to one.
                if (this.SelectedFamilies?.Count != 0)
                {
                    if (this.SelectedFamilies?.Count == 1)
                    {
                        if (this.SelectedFamilies[0].IsAvailable)
                        {
                            list.Add(this.PlaceOperationEntity);
                            list.Add(this.DownloadOperationEntity);
                            list.Add(this.AnticollectOperationEntity);
                            list.Add(this.ViewdetailOperationEntity);
                            // The download command is rebuilt each time because it reads
                            // SelectedFamilies[0] when it runs. Its sub-items, one per version,
                            // are filled in lazily when the command executes; those of the item
                            // selected before are dropped (a menu item with sub-items runs no command).
                            this.DownloadOperationEntity.SubItems = new OperationEntity[0];
                            this.DownloadOperationEntity.Command =
                                new CommandEntity(
                                    new DelegateCommand(
                                        async delegate(object parameter)
                                        {
                                            try
                                            {
                                                // Asks for the versions of the item selected at
                                                // click time, on the current platform.
                                                ResultWrapper<string[]> versionsResult = await this.ContentService.GetContentVersions(this.SelectedFamilies[0].Model.Id, this.Platform);
                                                // Version strings are parsed with Int32.Parse; a
                                                // non-numeric value throws, and the error is logged.
                                                int[] versions = (versionsResult.Result == Result.Success) ? Enumerable.ToArray<int>(Enumerable.Select<string, int>(versionsResult.Data, (string version) => System.Int32.Parse(version))) : null;
                                                // Each version becomes a sub-item whose command
                                                // saves that item at that version. A version request
                                                // that does not succeed leaves SubItems null.
                                                this.DownloadOperationEntity.SubItems = ((versions != null) ? Enumerable.ToArray<OperationEntity>(Enumerable.Select<int, OperationEntity>(versions, delegate(int version)
                                                {
                                                    OperationEntity operationEntity = new OperationEntity();
                                                    operationEntity.Header = version.ToString();
                                                    operationEntity.Command = new CommandEntity(new CloudContentSaveAsCommand(this.SelectedFamilies[0].Model, new int?(version)));
                                                    return operationEntity;
                                                })) : null);
                                            }
                                            catch (Exception e)
                                            {
                                                this.Error(e);
                                            }
                                        },
                                        (object parameter) => this.SelectedFamilies?.Count == 1));
                        }
                        else
                        {
                            list.Add(this.AnticollectOperationEntity);
                        }
                    }
                    else
                    {
                        list.Add(this.AnticollectOperationEntity);
                    }
                }
                // Assigning through the property also raises the HasOperations notice.
                this.BarActiveOperations = list.ToArray();
            }
            catch (Exception exception)
            {
                this.Error(exception);
            }
        }

        protected async Task HoldFire([NotNull] Func<Task> handler)
        {
            // Unlike ProceedWithHoldingFire, both HoldFire overloads clear the flag on exit even
            // if a hold was already active. They also pass handler exceptions to Error instead of
            // letting them out.
            this.IsHoldingFire = true;
            try
            {
                // The flag stays set across the awaited handler, so filter changes raised while it
                // runs are dropped.
                await handler();
            }
            catch (Exception exception)
            {
                this.Error(exception);
            }
            this.IsHoldingFire = false;
        }

        protected void HoldFire([NotNull] Action handler)
        {
            this.IsHoldingFire = true;
            try
            {
                handler();
            }
            catch (Exception exception)
            {
                this.Error(exception);
            }
            this.IsHoldingFire = false;
        }

        protected async void OnFilterChanged(string filterName)
        {
            // Keeps the search box text equal to the applied keyword, for example when Keyword is
            // set from code.
            if (filterName == "Keyword")
            {
                this.InputtingKeyword = this.Keyword;
            }
            // Only category and keyword changes refresh the subject list. A category change first
            // clears any subject marked in the newly selected category.
            if (filterName == "SelectedCategory" || filterName == "Keyword")
            {
                this.ProceedWithHoldingFire(async delegate
                {
                    if (filterName == "SelectedCategory")
                    {
                        SubjectFacade selectedSubject = this.SelectedCategory?.Subjects?.FirstOrDefault((SubjectFacade subject) =>
                        {
                            return subject.IsSelected;
                        });
                        if (selectedSubject != null)
                        {
                            selectedSubject.IsSelected = false;
                        }
                    }
                    await this.RefreshSubjects();
                });
            }
            // The category tree and HasSubCategory follow keyword and category changes only. Every
            // filter change, including page and sort, ends with a reload of the item page.
            if (filterName == "Keyword" || filterName == "SelectedCategory")
            {
                await this.RefreshCategoryTree();
                this.OnPropertyChanged("HasSubCategory");
            }
            await this.RefreshFamilyCollection();
        }

        private async void BatchRemoveCollected()
        {
            // Item ids are sent as strings, and a null item or id gives a null entry.
            List<string> contentIds = SelectedFamilies?.Select(selectedFamily => selectedFamily?.Id?.ToString())?.ToList();
            ResultWrapper<bool> resultWrapper = await ContentService.BatchRemoveContentFromCollectedZone(contentIds);
            if (resultWrapper.Result == Result.Success)
            {
                // Refresh is async void and is not awaited, so the lines below run before the
                // reload finishes. RefreshFamilyCollection clears the selection again when it
                // ends.
                Refresh(true);
                SelectedFamilies.Clear();
                IsAllChecked = false;
                BarActiveOperations = new OperationEntity[0];
                ViewService.NotifyInfo("已移出收藏夹");
                AnalyzeService.Track("unfavourite", new { Success = true, ContentFrom = "Favourite" });
            }
            else
            {
                ViewService.NotifyError("取消收藏失败");
            }
        }

        private void ContentFacade_SelectionChanged(object sender, EventArgs e)
        {
            ContentEntityFacade contentEntityFacade;
            if ((contentEntityFacade = (sender as ContentEntityFacade)) != null)
            {
                // count is the selection size before this change, and count2 is the size after it.
                int count = this.SelectedFamilies.Count;
                if (contentEntityFacade.IsSelected)
                {
                    this.SelectedFamilies.Add(contentEntityFacade);
                    // Selecting the last unselected item turns check-all on. For example, with 3
                    // items on the page, the third selection makes the count 3 and sets
                    // IsAllChecked.
                    if (this.SelectedFamilies.Count == this.Families.Count)
                    {
                        this.IsAllChecked = true;
                    }
                }
                else
                {
                    ContentEntityFacade entity = null;
                    // The item to remove is matched by Id, not by reference.
                    foreach (ContentEntityFacade current in this.SelectedFamilies)
                    {
                        if (current.Id == contentEntityFacade.Id)
                        {
                            entity = current;
                            break;
                        }
                    }
                    if (entity != null)
                    {
                        this.SelectedFamilies.Remove(entity);
                        this.IsAllChecked = false;
                    }
                }
                int count2 = this.SelectedFamilies.Count;
                // The bar differs only between zero, one and several selected items, so it is
                // rebuilt only when the size before or after is exactly one. Going from 0 to 1, 1
                // to 0, 1 to 2 or 2 to 1 rebuilds it, while 2 to 3 keeps the same bar.
                if (count == 1 || count2 == 1)
                {
                    this.RefreshOperations();
                }
            }
        }

        private void FireOnFilterChanged(string filterName)
        {
            // Suppressed changes are not queued, so whoever holds the fire must fire a change or
            // refresh afterwards.
            if (this.IsHoldingFire)
            {
                return;
            }
            this.OnFilterChanged(filterName);
        }

        private async Task GetCategoryTree()
        {
            if (!this.CategoryTreeLoading)
            {
                this.CategoryTreeLoading = true;
                this.IsLoading = true;
                // Asks for the tree from RootCategoryId with the current platform and version.
                // Keyword and subject are not part of this request.
                ResultWrapper<ICategory> resultWrapper = await this.CategoryService.GetCategory(this.SpaceId, new ListCategoryCriteriaEntity
                {
                    CategoryId = this.RootCategoryId,
                    PlatformVersion = this.RevitVersion,
                    Platform = this.Platform
                });
                // Results of a request older than the last applied one are ignored, and equal
                // sequences are accepted.
                if (resultWrapper.RequestSequence >= this.LastCategoryRequestSequence)
                {
                    this.LastCategoryRequestSequence = resultWrapper.RequestSequence;
                    if (resultWrapper.Result == Result.Success)
                    {
                        // The root gets a fixed display name before it is wrapped.
                        resultWrapper.Data.Name = "全部构件";
                        // The command given to the facade sets SelectedCategory to the category
                        // passed as its parameter, so choosing a node goes through the usual
                        // filter change.
                        this.RootCategory = new PublicCategoryFacade(resultWrapper.Data, this,
                            new DelegateCommand(parameter => this.SelectedCategory = (CategoryFacade)parameter));
                        this.CategoryTree = new List<CategoryFacade>
                        {
                            this.RootCategory
                        };
                    }
                }
                // Clearing IsLoading and then raising CanExecuteChanged lets SearchCommand run
                // again.
                this.IsLoading = false;
                this.CategoryTreeLoading = false;
                this.RaiseCanExecuteChanged();
            }
        }

        private void ProceedWithHoldingFire(Action action)
        {
            // When a hold is already active, the action runs inside it and the flag is left set
            // for the outer holder to clear, so only the outermost call clears it.
            // ClearFiltrationCommand's hold calls the Keyword setter, which calls this again and
            // keeps the hold.
            if (this.IsHoldingFire)
            {
                if (action != null)
                {
                    action();
                }
            }
            else
            {
                this.IsHoldingFire = true;
                if (action != null)
                {
                    action();
                }
                this.IsHoldingFire = false;
            }
        }

        private void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged(this.SearchCommand);
        }

        private async Task RefreshCategoryTree()
        {
            // Sends the current filters to the category service for the existing tree. Nothing in
            // this view model is assigned from the call.
            ListCategoryCriteriaEntity criteria = new ListCategoryCriteriaEntity
            {
                CategoryId = this.RootCategory?.CategoryId,
                Keyword = this.Keyword,
                Subject = this.SelectedSubject,
                Platform = this.Platform,
                PlatformVersion = this.RevitVersion
            };
            await this.CategoryService.UpdateCategories(SpaceId, criteria);
        }

        private async Task RefreshFamilyCollection()
        {
            if (!this.RfaListLoading)
            {
                this.RfaListLoading = true;
                this.IsLoading = true;
                // The category tree is shown once a list load starts.
                this.ShowCategoryTree = true;
                try
                {
                    // Every current filter goes into the request, including the page and the page
                    // size.
                    ListContentCriteriaEntity criteria = new ListContentCriteriaEntity
                    {
                        CategoryId = this.SelectedCategory?.CategoryId,
                        Keyword = this.Keyword,
                        Page = this.CurrentPage,
                        PageCapacity = this.PageCapacity,
                        Platform = this.Platform,
                        Sort = new SortType?(this.Sort),
                        Subject = this.SelectedSubject,
                        Version = this.RevitVersion,
                        TriggerRegion = "Desktop_Favourite"
                    };
                    ResultWrapper<ContentCollectionEntity> resultWrapper =
                        await this.ContentService.ListAll(SpaceId, PartitionId, criteria);
                    // As with the category tree, an older response is dropped, although the
                    // finally block below still runs.
                    if (resultWrapper.RequestSequence >= this.LastFamilyCollectionRequestSequence)
                    {
                        this.LastFamilyCollectionRequestSequence = resultWrapper.RequestSequence;
                        if (resultWrapper.Result == Result.Success)
                        {
                            try
                            {
                                this.Families = resultWrapper.Data.Select(delegate(IContent content)
                                {
                                    ContentEntityFacade contentEntityFacade = new ContentEntityFacade(content);
                                    // Each new facade reports selection changes to
                                    // ContentFacade_SelectionChanged, which keeps SelectedFamilies
                                    // in step.
                                    contentEntityFacade.SelectionChanged += this.ContentFacade_SelectionChanged;
                                    return contentEntityFacade;
                                }).ToList();
                                // TotalCount covers all matching items across pages, while
                                // FamilyCount covers only this page. For example, 95 matches with
                                // a page size of 30 give ItemsCount 95 and at most 30 families.
                                this.ItemsCount = resultWrapper.Data.TotalCount;
                                // Items holds the same facades typed as object.
                                this.Items =
                                    this.Families.Select(delegate(ContentEntityFacade family)
                                    {
                                        object result = family;
                                        return result;
                                    }).ToList();
                                AnalyzeService.Track("favouriteComponentQuery",
                                    new
                                    {
                                        ComponentNumber = ItemsCount,
                                        FilterProperty = criteria,
                                        SearchSource = AnalyzeSource
                                    });
                                // Cleared after one report, so a later reload with no new source
                                // sends an empty value.
                                AnalyzeSource = string.Empty;
                            }
                            catch (Exception exception)
                            {
                                this.Error(exception);
                            }
                        }
                    }
                }
                catch (Exception exception2)
                {
                    this.Error(exception2);
                }
                finally
                {
                    // Runs on success, failure and dropped responses. It resets the selection and
                    // check-all state and rebuilds the bar, which comes out empty because
                    // SelectedFamilies was just cleared.
                    this.IsLoading = false;
                    this.RfaListLoading = false;
                    this.IsAllChecked = false;
                    this.SelectedFamilies.Clear();
                    this.RaiseCanExecuteChanged();
                    this.RefreshOperations();
                }
            }
        }

        private async void RefreshIsLogin()
        {
            ResultWrapper<UserEntity> resultWrapper = await this.UserService.GetUser();
            UserEntity user;
            if (resultWrapper.Result != Result.Success || (user = resultWrapper.Data) == null)
            {
                this.IsLogin = false;
            }
            else
            {
                UserType? userType = user.UserType;
                UserType limeClick = UserType.LimeClick;
                this.IsLogin = (userType.GetValueOrDefault() == limeClick & userType != null);
            }
        }

        private async Task RefreshSubjects()
        {
            try
            {
                // Subjects are loaded only for a leaf category, one without children. For a parent
                // category the call does nothing.
                if (this.SelectedCategory.Children == null || this.SelectedCategory.Children.Count == 0)
                {
                    string[] subjects = await this.PublicSubjectService.GetSubjects(new ListSubjectOptions
                    {
                        CategoryId = this.SelectedCategory.CategoryId.AsInt32(),
                        Keyword = this.Keyword,
                        Platform = this.Platform,
                        Version = this.RevitVersion
                    });
                    // The selected subject is read before SetSubjects and set again after it, so a
                    // subject that is still chosen survives the new list.
                    string selectedSubject = this.SelectedSubject;
                    this.SelectedCategory.SetSubjects(subjects);
                    this.SelectedCategory.SelectedSubject = selectedSubject;
                }
            }
            catch (Exception exception)
            {
                this.Error(exception);
            }
        }

        private async void OnUserStatusChanged(object o, GeneralEventArgs<UserStatus> e)
        {
            try
            {
                ResultWrapper<bool> resultWrapper = await this.UserService.IsUserLoggedIn();
                if (resultWrapper.Result == Result.Success && resultWrapper.Data)
                {
                    this.IsLogin = true;
                    this.Refresh();
                }
                else
                {
                    this.IsLogin = false;
                }
                if (ViewPathService.GetIsActivated(this.View))
                {
                    this.ViewService.CloseDetail();
                }
            }
            catch (Exception exception)
            {
                this.Error(exception);
            }
        }
    }
}
