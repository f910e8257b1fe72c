/*
 * Presents the signed-in user's private families. It loads a category tree with per-category
 * counts and builds one FamilyListModel for each category whose count is above zero. It then
 * fetches one page of files for the selected category. Refresh waits for a user and reloads the
 * tree, then reselects the earlier category or the first one, and category selection switches the
 * model and fetches the page. Request timestamps drop late responses, and LastRefreshTime
 * throttles refreshes that are not forced. The commands are built in OnInitialized, and the family
 * selection decides which of them are enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Win32;
using Braletor.JalneBex.Goujianwu.Core.Entities.Business;
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Category;
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family;
using Braletor.JalneBex.Goujianwu.Services.Common;
using Braletor.JalneBex.Goujianwu.Services.Entities.Request;
using Braletor.JalneBex.Goujianwu.Services.User;
using Braletor.JalneBex.Goujianwu.Tools;
using Braletor.JalneBex.Goujianwu.Tools.Rest;
using Braletor.JalneBex.Goujianwu.UI.Attributes;
using Braletor.JalneBex.Goujianwu.UI.Commands;
using Braletor.JalneBex.Goujianwu.UI.Facades;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;
using Braletor.JalneBex.Goujianwu.UI.Managers;
using Braletor.JalneBex.Goujianwu.UI.Models;
using Braletor.JalneBex.Goujianwu.UI.Providers;
using CategoryEntity = Braletor.JalneBex.Goujianwu.Core.Entities.Business.Category.CategoryEntity;

namespace Braletor.JalneBex.Goujianwu.UI.ViewModels
{
    [TargetView(typeof (Views.PrivateView))]
    public class PrivateViewModel
        : FilterViewModel
    {
        /// <summary>
        ///     获取一个值，该值指示所有 ViewModel 是否正在加载。
        /// </summary>
        public bool IsAnythingLoading
        {
            get { return LoadingManager.Manager.Loading; }
        }

        /// <summary>
        ///     获取一个值，该值指示是否显示登录界面。
        /// </summary>
        public bool ShowLoginView
        {
            get
            {
                return !Services.User.UserManager.Manager.HasLoggedIn;
            }
        }

        /// <summary>
        ///     获取删除命令。
        /// </summary>
        public ICommand DeleteCommand { get; private set; }

        /// <summary>
        ///     获取移动命令。
        /// </summary>
        public ICommand MoveCommand { get; private set; }

        #region 重载

        /// <summary>
        /// RequestTime of the newest category response that was accepted. A response whose request
        /// started earlier is ignored. MinValue lets the first response through.
        /// </summary>
        private DateTime LastCategoryRequestTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// RequestTime of the newest family-page response that was accepted. It moves forward only
        /// when the response also matches the current page, category and page capacity.
        /// </summary>
        private DateTime LastFamilyCollectionRequestTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Set when a refresh finds a user. Refresh(false) returns early if this is 15 seconds old
        /// or newer.
        /// </summary>
        private DateTime LastRefreshTime { get; set; } = DateTime.MinValue;

        /// <summary>
        ///     获取重命名命令。
        /// </summary>
        public ICommand RenameCommand { get; private set; }

        /// <summary>
        ///     获取刷新命令。
        /// </summary>
        public ICommand RefreshCommand { get; private set; }

        /// <summary>
        ///     获取上传命令。
        /// </summary>
        public ICommand UploadCommand { get; private set; }

        private List<CategoryTreeFacade> _categoryTree;

        public List<CategoryTreeFacade> CategoryTree
        {
            get { return _categoryTree; }
            // DisplayCategoryTree and HasNoFamily are computed from this list on every read, so
            // their notifications are raised here.
            set
            {
                _categoryTree = value;
                OnPropertyChanged("DisplayCategoryTree");
                OnPropertyChanged("HasNoFamily");
            }
        }

        public List<CategoryTreeFacade> DisplayCategoryTree
        {
            get
            {
                // Keeps only categories with a nonzero count, in tree order. For example, [All 5,
                // Doors 0, Windows 5] gives [All 5, Windows 5]. Models are added in this same
                // order, so an index in this list is also a model index.
                return CategoryTree?.Where(c => c.Count > 0).ToList();
            }
        }

        /// <summary>
        /// 获取一个值，指示构件视图中是否有构件。
        /// </summary>
        public bool HasNoFamily
        {
            get
            {
                // A null tree counts as empty, the same as a tree whose categories all have zero
                // counts.
                return (DisplayCategoryTree?.Count ?? 0) == 0;
            }
        }

        /// <summary>
        ///     获取或设置构件视图所有构件的集合。
        /// </summary>
        public List<RfaFileEntityPrivateFacade> FamilyCollection
        {
            get
            {
                // Builds a new list on each read. Changing items through it affects the model's
                // facades, but adding or removing items leaves Model.Families as it was.
                return Model?.Families?.Cast<RfaFileEntityPrivateFacade>().ToList();
            }
            set
            {
                // Replaces the current model's families and makes each one visible again.
                // OnModelSwitched hid the previous ones.
                MutateModel(() =>
                {
                    Model.Families = value.Cast<RfaFileEntityFacade>().ToList();
                    Model.Families.ForEach(rfa =>
                    {
                        if(!rfa.Show)
                            rfa.Show = true;
                    });
                    OnPropertyChanged("FamilyCollection");
                    OnPropertyChanged("FamilyCount");
                });
            }
        }

        /// <summary>
        ///     获取当前页构件数量。
        /// </summary>
        public int FamilyCount
        {
            get { return FamilyCollection?.Count ?? 0; }
        }

        private CategoryTreeFacade _selectedRootCategory;

        /// <summary>
        ///     获取或设置选择构件类型。
        /// </summary>
        public CategoryTreeFacade SelectedRootCategory
        {
            get { return _selectedRootCategory; }
            // A null value is ignored, so bindings cannot clear the selection. Otherwise the
            // category is marked selected, and its position in the displayed list picks the model
            // to switch to. A category that is not displayed gives -1. The page for it is then
            // fetched.
            set
            {
                if (value == null)
                    return;
                _selectedRootCategory = value;
                _selectedRootCategory.IsSelected = true;
                var tmpIndex = DisplayCategoryTree.IndexOf(value);
                SwitchModel(tmpIndex);
                RefreshFamilyCollection();
                OnPropertyChanged("SelectedRootCategory");
            }
        }

        /// <summary>
        /// Static, so every instance shares one provider for category icons.
        /// </summary>
        private static IIconProvider IconProvider { get; } = new CategoryIconProvider();

        /// <summary>
        ///     获取或设置选择构件类型ID。
        /// </summary>
        public int? SelectedRootCategoryId
        {
            get
            {
                return SelectedRootCategory?.CategoryId;
            }
            // Takes effect only after the category tree has been reloaded. An id with no displayed
            // category does nothing. The current id only makes sure it is marked selected, without
            // a new fetch. Any other id goes through SelectedRootCategory and fetches its page.
            set
            {
                RefreshCategory(() =>
                {
                    var cat = DisplayCategoryTree.FirstOrDefault(c => c.CategoryId == value);
                    if (cat == null)
                        return;
                    if (cat.CategoryId == SelectedRootCategory?.CategoryId)
                    {
                        if (!cat.IsSelected)
                            cat.IsSelected = true;
                    }
                    else
                    {
                        SelectedRootCategory = cat;
                    }
                });
            }
        }

        /// <summary>
        /// Deselection events, and senders that are not categories, are ignored. The other
        /// categories are then deselected, so at most one stays selected. The handler is detached
        /// while each one is cleared, so those deselections do not call back into it.
        /// </summary>
        private void Category_SelectionChanged(object sender, EventArgs e)
        {
            if (!((sender as CategoryTreeFacade)?.IsSelected ?? false))
                return;
            SelectedRootCategory = sender as CategoryTreeFacade;
            DisplayCategoryTree.Where(c =>
            {
                return !c.Equals(sender);
            }).ToList().ForEach(c =>
            {
                c.SelectionChanged -= this.Category_SelectionChanged;
                c.IsSelected = false;
                c.SelectionChanged += this.Category_SelectionChanged;
            });
        }

        public override string Name { get; } = "Private";

        /// <summary>
        /// Delete and move share canDo, which enables them when any family is selected. Rename
        /// needs exactly one selected family. Each result callback treats true as success and runs
        /// a forced refresh. False or null reports an error.
        /// </summary>
        public override void OnInitialized()
        {
            Func<object, bool> canDo = parameter =>
            {
                return FamilyCollection?.Any(rfa => rfa.IsSelected) ?? false;
            };

            DeleteCommand = new RfaDeleteCommand(result =>
            {
                if (result.HasValue && result.Value)
                {
                    MessageManager.Manager.AddInfo("删除成功");
                    Refresh();
                }
                else
                {
                    MessageManager.Manager.AddError("删除失败");
                }
            }, canDo)
            {
                Trigger = Trigger.Button
            };

            MoveCommand = new RfaMoveCommand(result =>
            {
                if (result.HasValue && result.Value)
                {
                    MessageManager.Manager.AddInfo("移动分类成功");
                    Refresh();
                }
                else
                {
                    MessageManager.Manager.AddError("移动分类失败");
                }
            }, canDo)
            {
                Trigger = Trigger.Button
            };

            RenameCommand = new RfaRenameCommand(result =>
            {
                if (result.HasValue && result.Value)
                {
                    MessageManager.Manager.AddInfo("重命名成功");
                    Refresh();
                }
                else
                {
                    MessageManager.Manager.AddError("重命名失败");
                }
            }, parameter => SelectedFamilyCollection?.Count() == 1)
            {
                Trigger = Trigger.Button
            };

            RefreshCommand = new DelegateCommand(parameter =>
            {
                // Refresh(true) ignores the 15-second throttle, so this click always reloads.
                LastRefreshTime = DateTime.MinValue;
                Refresh(true);
            }, null);

            UploadCommand = new UploadCommand(fileNames =>
            {
                // StartAll runs once the add task finishes, whatever that task's outcome, and it
                // goes through TryInvoke.
                UploadManager.Manager.AddNewUploadsAsync(fileNames).ContinueWith(task => TryInvoke(() =>
                {
                    UploadManager.Manager.StartAll();
                }));
            });

            UserManager.Manager.UserStatusChanged += (o, e) =>
            {
                OnPropertyChanged("ShowLoginView");
            };

            LoadingManager.Manager.LoadingStatusChanged += (o, e) => OnPropertyChanged("IsAnythingLoading");
        }

        public override void OnLoaded()
        {
        }

        /// <summary>
        /// Always forced, so outside callers never hit the throttle.
        /// </summary>
        public override void Refresh()
        {
            Refresh(true);
        }

        /// <summary>
        ///     获取或设置构件总数。
        /// </summary>
        public int ItemsCount
        {
            get
            {
                return Model?.ItemsCount ?? 0;
            }
            set
            {
                MutateModel(() =>
                {
                    Model.ItemsCount = value;
                    OnPropertyChanged("ItemsCount");
                });
            }
        }

        /// <summary>
        ///     获取选中的构件集合。
        /// </summary>
        public IEnumerable<RfaFileEntityPrivateFacade> SelectedFamilyCollection
        {
            get
            {
                return FamilyCollection?.Where(rfa => rfa.IsSelected).ToList();
            }
        }

        /// <summary>
        ///     获取选择的构件实体。
        /// </summary>
        public RfaFileEntityPrivateFacade SelectedFamily
        {
            get
            {
                return SelectedFamilyCollection?.Count() == 1 ? SelectedFamilyCollection.First() : null;
            }
        }

        /// <summary>
        ///     获取或设置是否全选。
        /// </summary>
        public bool IsAllSelected
        {
            get
            {
                // An empty list gives false instead of the vacuous true of All. A null list also
                // gives false: Count is null, null != 0 is true, and the ?? false then applies.
                if (FamilyCollection?.Count != 0)
                {
                    return FamilyCollection?.All(rfa => rfa.IsSelected) ?? false;
                }

                return false;
            }
            set
            {
                // Sets every family on the current page. Families on other pages or models are not
                // changed.
                FamilyCollection?.ForEach(rfa => rfa.IsSelected = value);
                OnPropertyChanged("IsAllSelected");
            }
        }

        /// <summary>
        ///     获取一个值，该值指示区域里是否有构件；如果有返回 True 没有返回 False。
        /// </summary>
        public bool CanSelect
        {
            get
            {
                // A null list makes the comparison null > 0, which is false.
                return (FamilyCollection?.Count > 0);
            }
        }

        protected override void OnModelSwitching()
        {
        }

        /// <summary>
        /// Hides the families of the model now in use until a fetch replaces them with a list whose
        /// items are visible. It then raises every property that is read from the model and
        /// re-queries the commands.
        /// </summary>
        protected override void OnModelSwitched()
        {
            base.OnModelSwitched();
            FamilyCollection?.ForEach(rfa => rfa.Show = false);
            OnPropertyChanged("FamilyCollection");
            OnPropertyChanged("FamilyCount");
            OnPropertyChanged("ItemsCount");
            OnPropertyChanged("IsAllSelected");
            OnPropertyChanged("CanSelect");
            OnPropertyChanged("CurrentPage");
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Called from task continuations, so the re-query goes through TryInvoke, as in the upload
        /// callback.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            TryInvoke(() =>
            {
                ((MoveCommand as IRaiseCanExecuteChanged))?.RaiseCanExecuteChanged();
                ((DeleteCommand as IRaiseCanExecuteChanged))?.RaiseCanExecuteChanged();
                ((RenameCommand as IRaiseCanExecuteChanged))?.RaiseCanExecuteChanged();
                ((RefreshCommand as IRaiseCanExecuteChanged))?.RaiseCanExecuteChanged();
            });
        }

        /// <summary>
        /// Uses a non-short-circuit &amp;, so the time difference is always computed. For example,
        /// Refresh(false) ten seconds after the last refresh returns at once.
        /// </summary>
        private void Refresh(bool force)
        {
            if ((!force) & (DateTime.Now - LastRefreshTime <= TimeSpan.FromSeconds(15)))
            {
                return;
            }
            UserManager.Manager.GetUserAsync().ContinueWith(user =>
            {
                if (user.Result == null)
                    return;
                LastRefreshTime = DateTime.Now;
                // Captured before the tree is rebuilt, because rebuilding replaces the facades.
                var selectionCategoryId = SelectedRootCategory?.CategoryId;
                RefreshCategory(() =>
                {
                    // Prefers the earlier category id, or else the first displayed one, which is
                    // usually the all-families entry. The fetch is left to the category's
                    // SelectionChanged handler. With no displayed category, the list is fetched
                    // directly.
                    var cat = DisplayCategoryTree?.FirstOrDefault(c => c.CategoryId == selectionCategoryId) ?? DisplayCategoryTree?.FirstOrDefault();
                    if (cat != null)
                    {
                        cat.IsSelected = true;
                    }
                    else
                    {
                        RefreshFamilyCollection(); 
                    }
                });
            });
        }

        /// <summary>
        /// Waits for a user, then fetches counts for all Revit versions. The first continuation
        /// turns an accepted response into entities, or null. The second rebuilds the tree and the
        /// models from them. The callback runs even when the result is null, so callers work on the
        /// tree already shown. IsLoading is cleared only after the callback.
        /// </summary>
        private void RefreshCategory(Action callback = null)
        {
            UserManager.Manager.GetUserAsync().ContinueWith(user =>
            {
                if (user.Result == null)
                    return;
                IsLoading = true;
                Services.GoujianwuServices.Services.GetPrivateCategoryTreeCount(RevitVersion.All)
                    .ContinueWith(categoryTree =>
                    {
                        // AsyncState carries the RequestData, so the timestamps can be compared.
                        // For example, if requests start at t1 and then t2 and t2 answers first,
                        // LastCategoryRequestTime becomes t2. The t1 response then fails this
                        // test.
                        var request = categoryTree.AsyncState as RequestData;
                        if (request != null && request.RequestTime >= LastCategoryRequestTime)
                        {
                            // Only responses for the all-versions request, whose RevitVersion is
                            // -1, are accepted. A null result still advances
                            // LastCategoryRequestTime, and the shown tree is kept below.
                            if (((dynamic) request).RevitVersion == -1)
                            {
                                LastCategoryRequestTime = request.RequestTime;
                                if (categoryTree.Result == null)
                                {
                                    return default(List<CategoryEntity>);
                                }
                                // Maps every count to a category entity. Its Name is stored in
                                // NameZh.
                                var tmpCategoryEntityTree =
                                    categoryTree.Result.CategoryCounts.Select(c => new CategoryEntity()
                                    {
                                        CategoryId = c.CategoryId,
                                        Count = c.Count,
                                        NameZh = c.Name,
                                    }).ToList();
                                // Puts an entry with a null CategoryId and the total count at
                                // index 0. When the total is above zero, it is the first displayed
                                // category and the default selection.
                                tmpCategoryEntityTree.Insert(0, new CategoryEntity
                                {
                                    NameZh = "所有构件",
                                    CategoryId = null,
                                    Count = categoryTree.Result.Total
                                });
                                return tmpCategoryEntityTree;
                            }
                        }
                        return null;
                    })
                    .ContinueWith(
                        categoryTree =>
                        {
                            if (categoryTree.Result != null)
                            {
                                // Detaches the old facades before they are replaced, so they no
                                // longer reach this view model.
                                DisplayCategoryTree?.ForEach(category =>
                                {
                                    category.SelectionChanged -= Category_SelectionChanged;
                                });
                                // Models are cleared and then rebuilt in display order, which
                                // keeps model indexes matched to DisplayCategoryTree.
                                ClearModel();
                                // A root with CategoryId -1 only wraps the list. Its Children
                                // become the tree.
                                CategoryTree =
                                    new CategoryTreeFacade(new CategoryEntity() {Children = categoryTree.Result, CategoryId = -1}, IconProvider)
                                        .Children;
                                DisplayCategoryTree.ForEach(category =>
                                {
                                    category.SelectionChanged += Category_SelectionChanged;
                                    AddModel(new FamilyListModel(category));
                                });
                            }
                            callback?.Invoke();
                            IsLoading = false;
                        });
            });
        }

        /// <summary>
        /// Fetches one page for the base class's SelectedCategory, CurrentPage and PageCapacity.
        /// Handlers on the current facades are detached first, since an accepted response replaces
        /// them.
        /// </summary>
        private void RefreshFamilyCollection(Action callback = null)
        {
            UserManager.Manager.GetUserAsync().ContinueWith(user =>
            {
                if (user.Result == null)
                    return;

                IsLoading = true;
                FamilyCollection?.ToList().ForEach(rfa => { rfa.SelectionChanged -= Rfa_SelectionChanged; });
                Services.GoujianwuServices.Services.GetPrivateRfaFiles(RevitVersion.All, CurrentPage,
                    SelectedCategory?.CategoryId, PageCapacity, true)
                    .ContinueWith(familyList =>
                    {
                        var request = familyList.AsyncState as RequestData;
                        if (request != null && request.RequestTime >= LastFamilyCollectionRequestTime)
                        {
                            // Accepts a response only if its parameters still match the current
                            // state. A page, category or capacity change made while the request
                            // was in flight drops the old response.
                            if (((dynamic) request).CategoryId == SelectedCategory?.CategoryId &&
                                ((dynamic) request).CurrentPage == CurrentPage &&
                                ((dynamic) request).PageCapacity == PageCapacity &&
                                ((dynamic) request).RevitVersion == -1)
                            {
                                LastFamilyCollectionRequestTime = request.RequestTime;
                                if (familyList.Result != null)
                                {
                                    FamilyCollection =
                                        familyList.Result.List
                                            .Select(rfa =>
                                            {
                                                // Each new facade reports its selection changes, so
                                                // select-all and the commands stay current.
                                                var rfaFacade = (RfaFileEntityPrivateFacade) RfaFileEntityFacade.Create(rfa, true);
                                                rfaFacade.SelectionChanged += Rfa_SelectionChanged;
                                                return rfaFacade;
                                            })
                                            .ToList();
                                    // A missing TotalCount counts as zero.
                                    ItemsCount = familyList.Result.Page.TotalCount ?? 0;
                                }
                                else
                                {
                                    // A null result shows an empty page instead of keeping the old
                                    // one.
                                    FamilyCollection = new List<RfaFileEntityPrivateFacade>();
                                    ItemsCount = 0;
                                }
                                callback?.Invoke();
                            }
                        }
                        // These notifications and the loading reset run even when the response was
                        // dropped.
                        OnPropertyChanged("CanSelect");
                        OnPropertyChanged("IsAllSelected");
                        RaiseCanExecuteChanged();
                        IsLoading = false;
                    });
            });
        }

        /// <summary>
        /// Any filter change refetches the current page. The category tree is not reloaded.
        /// </summary>
        protected override void OnFilterChanged(string filterName)
        {
            RefreshFamilyCollection();
        }

        /// <summary>
        /// One family's selection changes the derived selection properties and enables or disables
        /// the commands that depend on them.
        /// </summary>
        private void Rfa_SelectionChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("IsAllSelected");
            OnPropertyChanged("SelectedFamilyCollection");
            OnPropertyChanged("SelectedFamily");
            ((DeleteCommand as IRaiseCanExecuteChanged))?.RaiseCanExecuteChanged();
            ((MoveCommand as IRaiseCanExecuteChanged))?.RaiseCanExecuteChanged();
            ((RenameCommand as IRaiseCanExecuteChanged))?.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
