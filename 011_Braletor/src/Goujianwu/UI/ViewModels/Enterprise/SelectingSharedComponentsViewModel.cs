/*
 * Gathers local .rfa files for upload to the shared component space and picks the category they
 * are filed under. OnInitialized builds the add-files command, subscribes to FilePathList changes
 * and starts loading the category tree without waiting for it. Each path added gets an
 * UploadEntityFacade in UploadFilesList, selected by default. The facades' selection events keep
 * SelectedFilePaths in step and recompute the three-state IsAllChecked. A category chosen through
 * ClickCategoryCommand is resolved in the tree under the current root, and choosing a leaf sets
 * CategoryId and collapses the list. StartUpload hands the selected paths and CategoryId to the
 * upload service for the shared component space, then empties every list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Upload;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Views.Enterprise;

namespace Braletor.Goujianwu.UI.ViewModels.Enterprise {
    [TargetView(typeof(SelectingSharedComponentsView))]
    public class SelectingSharedComponentsViewModel : BaseViewModel, Interfaces.IRefreshable {
        private ICommand _clickCategoryCommand;
        private List<CategoryFacade> _currentCategoryTree;
        private CategoryFacade _currentRootCategory;
        private ObservableCollection<string> _filePaths;
        /// <summary>
        /// Null stands for a mixed state, where some files are selected and some are not.
        /// </summary>
        private bool? _isAllChecked;
        private bool _isCategoryListExpanded;
        private CategoryFacade _selectedCategory;
        private ObservableCollection<string> _selectedFilePaths;
        private ObservableCollection<UploadEntityFacade> _selectedUploadFiles;
        private bool _showFileListView;
        private ObservableCollection<UploadEntityFacade> _uploadFilesList;

        /// <summary>
        /// 添加上传文件命令
        /// </summary>
        public ICommand AddUploadingFilesCommand { get; set; }

        /// <summary>
        /// 最终的目录Id
        /// </summary>
        public EntityId CategoryId { get; set; }

        /// <summary>
        /// 切换目录命令
        /// </summary>
        public ICommand ClickCategoryCommand {
            get {
                return _clickCategoryCommand ?? (_clickCategoryCommand = new DelegateCommand(parameter => {
                    // Only ICategory parameters act; the id is resolved in the facade tree so that
                    // SelectedCategory holds the tree's own facade and not the object passed in.
                    if (parameter is ICategory category) {
                        SelectedCategory = FindCategory(category.Id, CurrentRootCategory);
                    }
                }));
            }
        }

        /// <summary>
        /// 当前“目录树”列表
        /// </summary>
        public List<CategoryFacade> CurrentCategoryTree {
            // Never returns null: after ResumeCategoryTree sets it to null, the next read makes a
            // new empty list.
            get { return _currentCategoryTree ?? (_currentCategoryTree = new List<CategoryFacade>()); }
            set {
                _currentCategoryTree = value;
                OnPropertyChanged("CurrentCategoryTree");
            }
        }

        /// <summary>
        /// 当前根目录
        /// </summary>
        public CategoryFacade CurrentRootCategory {
            get { return _currentRootCategory; }
            set {
                _currentRootCategory = value;
                OnPropertyChanged("CurrentRootCategory");
            }
        }

        /// <summary>
        /// 文件路径列表
        /// </summary>
        public ObservableCollection<string> FilePathList {
            get { return _filePaths ?? (_filePaths = new ObservableCollection<string>()); }
            // No change notice is raised, and the CollectionChanged subscription made in
            // OnInitialized stays on the old collection.
            set { _filePaths = value; }
        }

        /// <summary>
        /// “全选”状态
        /// </summary>
        public bool? IsAllChecked {
            get { return _isAllChecked; }
            set {
                _isAllChecked = value;
                OnPropertyChanged("IsAllChecked");
            }
        }

        /// <summary>
        /// 是否展开目录树
        /// </summary>
        public bool IsCategoryListExpanded {
            get { return _isCategoryListExpanded; }
            set {
                _isCategoryListExpanded = value;
                OnPropertyChanged("IsCategoryListExpanded");
            }
        }

        /// <summary>
        /// 被选中的目录
        /// </summary>
        public CategoryFacade SelectedCategory {
            get { return _selectedCategory; }
            set {
                _selectedCategory = value;
                // Choosing a category in code also marks its facade selected, so the tree
                // highlight follows.
                if (_selectedCategory != null && !_selectedCategory.IsSelected)
                    _selectedCategory.IsSelected = true;
                OnPropertyChanged("SelectedCategory");
                if (_selectedCategory == null)
                    return;
                // The root refreshes the display text, which falls back to the default child.
                if (_selectedCategory.Parent == null)
                    OnPropertyChanged("SelectedCategoryText");
                // Only a leaf becomes the upload target and closes the list; choosing an inner
                // node leaves the list open and CategoryId unchanged.
                if (_selectedCategory.Children == null || _selectedCategory.Children.Count == 0) {
                    OnPropertyChanged("SelectedCategoryText");
                    CategoryId = _selectedCategory.CategoryId;
                    IsCategoryListExpanded = false;
                }
            }
        }

        /// <summary>
        /// 被选中目录的展示文字
        /// </summary>
        public string SelectedCategoryText {
            get {
                // When the root is selected, the display falls back to the child named "其他", and
                // CategoryId is set to it as a side effect. Without such a child both are null.
                if (SelectedCategory.Parent == null) {
                    var defaultCategory = FindDefaultCategory(CurrentRootCategory);
                    CategoryId = defaultCategory?.CategoryId;
                    return defaultCategory?.Name;
                }
                var category = SelectedCategory;
                var nameStack = new List<string>();
                // Names are gathered from the selection up to the root, leaving the root's own
                // name out.
                while (category.Parent != null) {
                    nameStack.Add(category.Name);
                    category = category.Parent;
                }
                var resultStr = default(string);
                // Reads the names back in reverse. Example: selecting 门 under root > 建筑 > 门 gives
                // the stack [门, 建筑] and the text "建筑 > 门".
                for (var i = nameStack.Count - 1; i >= 0; i--) {
                    resultStr += nameStack[i];
                    if (i > 0)
                        resultStr += " > ";
                }
                return resultStr;
            }
        }

        /// <summary>
        /// 被选中文件路径列表
        /// </summary>
        public ObservableCollection<string> SelectedFilePaths {
            get { return _selectedFilePaths ?? (_selectedFilePaths = new ObservableCollection<string>()); }
            set { _selectedFilePaths = value; }
        }

        /// <summary>
        /// 被选中文件封装列表
        /// </summary>
        public ObservableCollection<UploadEntityFacade> SelectedUploadFiles {
            get { return _selectedUploadFiles ?? (_selectedUploadFiles = new ObservableCollection<UploadEntityFacade>()); }
            set {
                _selectedUploadFiles = value;
                OnPropertyChanged("SelectedUploadFiles");
            }
        }

        /// <summary>
        /// 是否显示列表
        /// </summary>
        public bool ShowFileListView {
            get { return _showFileListView; }
            set {
                _showFileListView = value;
                OnPropertyChanged("ShowFileListView");
            }
        }

        /// <summary>
        /// 文件列表
        /// </summary>
        public ObservableCollection<UploadEntityFacade> UploadFilesList {
            get { return _uploadFilesList ?? (_uploadFilesList = new ObservableCollection<UploadEntityFacade>()); }
            set {
                _uploadFilesList = value;
                OnPropertyChanged("UploadFilesList");
            }
        }

        public IUploadServiceManager UploadServiceManager {
            get { return Container.GetService<IUploadServiceManager>(); }
        }

        private ICategoryService CategoryService {
            get { return Container.GetService<ICategoryService>(); }
        }

        private IViewService ViewService {
            get { return Container.GetService<IViewService>(); }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void OnInitialized() {
            // The list starts empty, so the all-check box starts unchecked.
            IsAllChecked = false;

            AddUploadingFilesCommand = new DelegateCommand(async parameter => {
                // 可以上传的文件类型
                const string fileTypeMap = @"Revit族文件(*.rfa)|*.rfa";
                var paths = await ViewService.SelectTargetLocalFiles(fileTypeMap);
                if (paths == null || paths.Length == 0)
                    return;

                // A path already listed is skipped. Each new path goes into both lists, and the
                // FilePathList add fires FilePaths_CollectionChanged, which builds the facade.
                paths.ToList().ForEach(path => {
                    if (FilePathList.Contains(path))
                        return;
                    FilePathList.Add(path);
                    SelectedFilePaths.Add(path);
                });
            }, parameter => true);

            FilePathList.CollectionChanged += FilePaths_CollectionChanged;
            // Not awaited: the tree arrives later and fills the properties when it does.
            ResumeCategoryTree();
        }

        /// <summary>
        /// 刷新目录树
        /// </summary>
        public async void RefreshCategory() {
            // Appends one facade per category to whatever CurrentCategoryTree already holds.
            var categories = (await CategoryService.GetCategories(SpaceEntityMixin.SharedComponentsSpaceId, new ListCategoryCriteriaEntity())).Data;
            {
                foreach (var category in categories) {
                    CurrentCategoryTree.Add(new EnterpriseCategoryFacade(category));
                }
            }
        }

        /// <summary>
        /// 开始上传
        /// </summary>
        public void StartUpload() {
            // Only files still checked, which are those in SelectedFilePaths, are uploaded, and
            // they go under the current CategoryId.
            if (FilePathList.Count == 0)
                return;

            // 开始文件上传
            UploadServiceManager.GetUploadService(SpaceEntityMixin.SharedComponentsSpaceId).NewUploads(EntityId.InvalidEntityId, CategoryId, SelectedFilePaths.ToArray());
            // 清空待选列表
            SelectedFilePaths.Clear();
            // Clearing raises a Reset, not an Add, so the handler only updates ShowFileListView
            // and the check state. UploadFilesList has to be cleared here separately.
            FilePathList.Clear();
            UploadFilesList.Clear();
            IsCategoryListExpanded = false;
            IsAllChecked = false;
        }

        private async Task<List<ICategory>> FetchCategoryCollection() {
            try {
                // 刷新最新的企业零件族目录树
                var result = await CategoryService.GetCategories(SpaceEntityMixin.SharedComponentsSpaceId, new ListCategoryCriteriaEntity());
                // A result that is not Ok and a thrown exception, which goes to Error, both give
                // null; callers treat null as having no tree.
                if (result.Result != Result.Ok)
                    return null;

                return result.Data;
            } catch (Exception e) {
                Error(e);
                return null;
            }
        }

        /// <summary>
        /// 监听“选择文件列表”的变化
        /// </summary>
        private void FilePaths_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Only Add builds facades; removals and resets build none and take nothing out of
            // UploadFilesList.
            if (e.Action == NotifyCollectionChangedAction.Add)
                foreach (string item in e.NewItems) {
                    var facade = new UploadEntityFacade(new UploadEntity(null, item));
                    // Starts selected because the command has already put the path into
                    // SelectedFilePaths.
                    facade.IsSelected = true;
                    UploadFilesList.Add(facade);
                    // Subscribing after setting IsSelected keeps the handler from adding the path
                    // to SelectedFilePaths a second time.
                    facade.SelectionChanged += UploadFacade_SelectionChanged;
                }
            if (FilePathList.Count > 0)
                ShowFileListView = true;
            else
                ShowFileListView = false;

            RefreshAllCheckState();
        }

        /// <summary>
        /// 通过分类Id查询分类实体
        /// </summary>
        /// <param name="categoryId"></param>
        /// <param name="rootCategory"></param>
        /// <returns></returns>
        private CategoryFacade FindCategory(EntityId categoryId, CategoryFacade rootCategory) {
            // The root and every level below it are searched.
            if (categoryId == null || !categoryId.IsValid)
                return null;
            if (rootCategory == null)
                return null;
            if (categoryId == rootCategory.CategoryId)
                return rootCategory;
            var children = rootCategory.Children;
            if (children == null)
                return null;
            // Depth-first, with children in their list order; Select is lazy, so the search stops
            // at the first subtree that finds a match.
            return children.Select(category => FindCategory(categoryId, category)).FirstOrDefault(found => found != null);
        }

        /// <summary>
        /// 获取默认目录“其他”
        /// </summary>
        /// <param name="rootCategory"></param>
        /// <returns></returns>
        private CategoryFacade FindDefaultCategory(CategoryFacade rootCategory) {
            // Looks only at the root's direct children, matching the name exactly and skipping
            // null entries.
            var children = rootCategory.Children;
            if (children == null)
                return null;

            return children.FirstOrDefault(category => category?.Name == "其他");
        }

        /// <summary>
        /// 刷新“全选”状态
        /// </summary>
        private void RefreshAllCheckState() {
            // Examples: with every file selected the result is true, with none it is false, and
            // with a mix it stays null. With an empty list both All calls return true, so the
            // later check wins and the result is false.
            IsAllChecked = null;
            if (UploadFilesList.All(item => item?.IsSelected ?? false))
                IsAllChecked = true;
            if (UploadFilesList.All(item => item?.IsNotSelected ?? false))
                IsAllChecked = false;
        }

        private async Task ResumeCategoryTree() {
            // 获取企业零件族目录树
            var categories = await FetchCategoryCollection();
            // The root is the first category with no valid parent id; when there are no categories
            // or no root, the tree, the root and the selection are all cleared.
            var rootCategoryEntity = categories?.FirstOrDefault(category => category.ParentId == null || !category.ParentId.IsValid);
            if (rootCategoryEntity == null) {
                CurrentCategoryTree = null;
                CurrentRootCategory = null;
                SelectedCategory = null;
                return;
            }
            // The facade gets this view model and the click command, so clicks in the tree come
            // back to ClickCategoryCommand.
            CurrentRootCategory = new EnterpriseCategoryFacade(rootCategoryEntity, this, ClickCategoryCommand);
            CurrentCategoryTree = new List<CategoryFacade> {CurrentRootCategory};
            // Selecting the root raises SelectedCategoryText, whose getter sets CategoryId to the
            // "其他" child, so a default target exists before the user picks one.
            SelectedCategory = CurrentRootCategory;
            CurrentRootCategory.IsSelected = true;
            CurrentRootCategory.IsExpanded = true;
        }

        /// <summary>
        /// 监听文件列表条目选中状态的改变
        /// </summary>
        private void UploadFacade_SelectionChanged(object sender, EventArgs e) {
            // The path is added or removed by its source path; Remove takes out only the first
            // match. The all-check state is then recomputed.
            if (sender is UploadEntityFacade itemFacade) {
                if (itemFacade.IsSelected)
                    SelectedFilePaths.Add(itemFacade.Model.SourceFilePath);
                else
                    SelectedFilePaths.Remove(itemFacade.Model.SourceFilePath);
                RefreshAllCheckState();
            }
        }
    }
}
