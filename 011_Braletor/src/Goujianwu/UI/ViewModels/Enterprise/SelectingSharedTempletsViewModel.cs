/*
 * Lets the user pick local .rte template files and a category in the shared-templates space, then
 * hands the checked paths to that space's upload service. OnInitialized wires the add-files
 * command and the FilePathList change handler, then starts loading the category tree without
 * waiting for it. Each path added to FilePathList becomes a pre-checked UploadEntityFacade in
 * UploadFilesList, and later check changes on a facade add or remove its path in SelectedFilePaths
 * and recompute IsAllChecked. Selecting a leaf category sets CategoryId, which StartUpload sends
 * along with SelectedFilePaths before clearing every list.
 */
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Upload;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Views.Enterprise;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Facades;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.ViewModels.Enterprise
{
    [TargetView(typeof(SelectingSharedTempletsView))]
    public class SelectingSharedTempletsViewModel : BaseViewModel, Interfaces.IRefreshable
    {
        private ICommand _clickCategoryCommand;
        private List<CategoryFacade> _currentCategoryTree;
        private CategoryFacade _currentRootCategory;
        private ObservableCollection<string> _filePaths;
        /// <summary>
        /// Three-state flag for the check-all box: null means some files are checked and some are
        /// not (see RefreshAllCheckState).
        /// </summary>
        private bool? _isAllChecked;
        private bool _isCategoryListExpanded;
        private CategoryFacade _selectedCategory;
        /// <summary>
        /// Holds only the paths whose facades are currently checked; this, not FilePathList, is
        /// what StartUpload uploads.
        /// </summary>
        private ObservableCollection<string> _selectedFilePaths;
        private ObservableCollection<UploadEntityFacade> _selectedUploadFiles;
        private bool _showFileListView;
        private ObservableCollection<UploadEntityFacade> _uploadFilesList;

        #region Properties

        public ICommand AddUploadingFilesCommand { get; set; }
        public EntityId CategoryId { get; set; }
        public ICommand ClickCategoryCommand
        {
            get
            {
                // Created once and cached; the clicked ICategory is matched by Id inside the
                // current root's tree, so a category outside that tree makes SelectedCategory
                // null.
                return _clickCategoryCommand ?? (_clickCategoryCommand = new DelegateCommand(
                                                     parameter =>
                                                     {
                                                         if (parameter is ICategory category)
                                                         {
                                                             SelectedCategory = FindCategory(category.Id, CurrentRootCategory);
                                                         }
                                                     }));
            }
        }

        public List<CategoryFacade> CurrentCategoryTree
        {
            get
            {
                // The getter never returns null even though ResumeCategoryTree may store null; the
                // next read replaces it with a new empty list.
                return _currentCategoryTree ?? (_currentCategoryTree = new List<CategoryFacade>());
            }

            set
            {
                _currentCategoryTree = value;
                OnPropertyChanged("CurrentCategoryTree");
            }
        }

        public CategoryFacade CurrentRootCategory
        {
            get
            {
                return _currentRootCategory;
            }

            set
            {
                _currentRootCategory = value;
                OnPropertyChanged("CurrentRootCategory");
            }
        }

        public ObservableCollection<string> FilePathList
        {
            get
            {
                // OnInitialized subscribes FilePaths_CollectionChanged to the instance present at
                // that time; a collection assigned later through this setter is not subscribed,
                // and the setter raises no property change.
                return _filePaths ?? (_filePaths = new ObservableCollection<string>());
            }

            set
            {
                _filePaths = value;
            }
        }

        public bool? IsAllChecked
        {
            get
            {
                return _isAllChecked;
            }

            set
            {
                _isAllChecked = value;
                OnPropertyChanged("IsAllChecked");
            }
        }

        public bool IsCategoryListExpanded
        {
            get
            {
                return _isCategoryListExpanded;
            }

            set
            {
                _isCategoryListExpanded = value;
                OnPropertyChanged("IsCategoryListExpanded");
            }
        }

        public CategoryFacade SelectedCategory
        {
            get
            {
                return _selectedCategory;
            }

            set
            {
                // Marking the facade selected keeps the tree's highlight in step with this
                // property when it is set from code rather than by a click.
                _selectedCategory = value;
                if (_selectedCategory != null && !_selectedCategory.IsSelected)
                {
                    _selectedCategory.IsSelected = true;
                }

                OnPropertyChanged("SelectedCategory");
                // For the root, the displayed text comes from the default "其他" child rather than
                // from a path, so it is refreshed here.
                if (_selectedCategory?.Parent == null)
                {
                    OnPropertyChanged("SelectedCategoryText");
                }

                // Only a node without children counts as a leaf: just then is CategoryId updated
                // and the list collapsed, so choosing a branch keeps the previous CategoryId. A
                // null selection also takes this branch and sets CategoryId to null.
                if (_selectedCategory?.Children == null || _selectedCategory?.Children.Count == 0)
                {
                    OnPropertyChanged("SelectedCategoryText");
                    CategoryId = _selectedCategory?.CategoryId;
                    IsCategoryListExpanded = false;
                }
            }
        }

        public string SelectedCategoryText
        {
            get
            {
                // Reading the text for the root also sets CategoryId to the "其他" child's id, so
                // the upload target follows whatever the view last read here.
                if (SelectedCategory.Parent == null)
                {
                    // Without a child matching FindDefaultCategory, CategoryId and the text are
                    // null.
                    var defaultCategory = FindDefaultCategory(CurrentRootCategory);
                    CategoryId = defaultCategory?.CategoryId;
                    return defaultCategory?.Name;
                }

                // Names are collected from the selected node upward, stopping before the root.
                // Example: root > A > B with B selected gives names [B, A], which the loop below
                // reverses into "A > B".
                CategoryFacade current = SelectedCategory;
                var names = new List<string>();
                while (current.Parent != null)
                {
                    names.Add(current.Name);
                    current = current.Parent;
                }

                // Starting from null works because string concatenation treats null as empty.
                string path = null;
                for (int i = names.Count - 1; i >= 0; i--)
                {
                    path += names[i];
                    if (i > 0)
                    {
                        path += " > ";
                    }
                }

                return path;
            }
        }

        public ObservableCollection<string> SelectedFilePaths
        {
            get
            {
                return _selectedFilePaths ?? (_selectedFilePaths = new ObservableCollection<string>());
            }

            set
            {
                _selectedFilePaths = value;
            }
        }

        public ObservableCollection<UploadEntityFacade> SelectedUploadFiles
        {
            get
            {
                return _selectedUploadFiles ?? (_selectedUploadFiles = new ObservableCollection<UploadEntityFacade>());
            }

            set
            {
                _selectedUploadFiles = value;
                OnPropertyChanged("SelectedUploadFiles");
            }
        }

        public bool ShowFileListView
        {
            get
            {
                return _showFileListView;
            }

            set
            {
                _showFileListView = value;
                OnPropertyChanged("ShowFileListView");
            }
        }

        /// <summary>
        /// 上传备选列表
        /// </summary>
        public ObservableCollection<UploadEntityFacade> UploadFilesList
        {
            get
            {
                return _uploadFilesList ?? (_uploadFilesList = new ObservableCollection<UploadEntityFacade>());
            }

            set
            {
                _uploadFilesList = value;
                OnPropertyChanged("UploadFilesList");
            }
        }

        public IUploadServiceManager UploadServiceManager
        {
            get
            {
                // Resolved from the container on every access, not cached.
                return Container.GetService<IUploadServiceManager>();
            }
        }

        ICategoryService CategoryService
        {
            get
            {
                return Container.GetService<ICategoryService>();
            }
        }

        IViewService ViewService
        {
            get
            {
                return Container.GetService<IViewService>();
            }
        }

        #endregion

        public override void OnInitialized()
        {
            // Start with the check-all box cleared.
            this.IsAllChecked = false;

            this.AddUploadingFilesCommand = new DelegateCommand(
                                                          async parameter =>
                                                          {
                                                              var filter = "Revit族文件(*.rte)|*.rte";
                                                              var paths = await this.ViewService.SelectTargetLocalFiles(filter);
                                                              // A cancelled dialog or empty selection leaves every
                                                              // list unchanged.
                                                              if (paths == null || paths.Length == 0)
                                                              {
                                                                  return;
                                                              }

                                                              paths.ToList().ForEach(
                                                                  path =>
                                                                  {
                                                                      // Paths already listed are skipped, so picking the
                                                                      // same file twice adds nothing.
                                                                      if (this.FilePathList.Contains(path))
                                                                      {
                                                                          return;
                                                                      }

                                                                      // Adding to FilePathList runs
                                                                      // FilePaths_CollectionChanged, which creates a
                                                                      // checked facade before it subscribes to it; that
                                                                      // initial check is not reported, so the path is
                                                                      // added to SelectedFilePaths here directly.
                                                                      this.FilePathList.Add(path);
                                                                      this.SelectedFilePaths.Add(path);
                                                                  });
                                                          },
                                                          (parameter) =>
                                                          {
                                                              return true;
                                                          });

            // Subscribed after the command is set up; ResumeCategoryTree is not awaited, so
            // initialization returns before the categories have loaded.
            this.FilePathList.CollectionChanged += this.FilePaths_CollectionChanged;
            ResumeCategoryTree();
        }

        /// <summary>
        /// Appends one parentless facade per fetched category, without a click command, to whatever
        /// is already in CurrentCategoryTree rather than replacing it.
        /// </summary>
        public async void RefreshCategory()
        {
            ResultWrapper<List<ICategory>> result = await this.CategoryService.GetCategories(SpaceEntityMixin.SharedTemplatesSpaceId, new ListCategoryCriteriaEntity());
            foreach (var category in result.Data)
            {
                this.CurrentCategoryTree.Add(new EnterpriseCategoryFacade(category, null, null));
            }
        }

        public void StartUpload()
        {
            // The guard looks at FilePathList only; with files listed but none checked, NewUploads
            // receives an empty array.
            if (this.FilePathList.Count == 0)
            {
                return;
            }

            this.UploadServiceManager.GetUploadService(SpaceEntityMixin.SharedTemplatesSpaceId).NewUploads(EntityId.InvalidEntityId, this.CategoryId, this.SelectedFilePaths.ToArray());
            this.SelectedFilePaths.Clear();
            // Clearing raises a Reset, which hides the file list and recomputes the check state
            // while UploadFilesList still holds the old facades; UploadFilesList is cleared only
            // on the next line, so IsAllChecked is set to false explicitly afterwards.
            this.FilePathList.Clear();
            this.UploadFilesList.Clear();
            this.IsCategoryListExpanded = false;
            this.IsAllChecked = false;
        }

        private async Task<List<ICategory>> FetchCategoryCollection()
        {
            try
            {
                ResultWrapper<List<ICategory>> result = await this.CategoryService.GetCategories(SpaceEntityMixin.SharedTemplatesSpaceId, new ListCategoryCriteriaEntity());
                // A non-success result and an exception both yield null, and ResumeCategoryTree
                // treats null as having no root. Exceptions are passed to Error first.
                if (result.Result != Result.Success)
                {
                    return null;
                }

                return result.Data;
            }
            catch (Exception ex)
            {
                this.Error(ex);
                return null;
            }
        }

        private void FilePaths_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add actions create facades; removals and resets leave UploadFilesList
            // untouched.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var i in e.NewItems)
                {
                    var path = i as string;
                    var f = new UploadEntityFacade(new UploadEntity(null, path));
                    // Set before the SelectionChanged subscription so this initial check does not
                    // add the path to SelectedFilePaths a second time.
                    f.IsSelected = true;
                    this.UploadFilesList.Add(f);
                    f.SelectionChanged += this.UploadFacade_SelectionChanged;
                }
            }

            // The file list is shown whenever at least one path remains.
            if (this.FilePathList.Count > 0)
            {
                this.ShowFileListView = true;
            }
            else
            {
                this.ShowFileListView = false;
            }

            this.RefreshAllCheckState();
        }

        CategoryFacade FindCategory(EntityId categoryId, CategoryFacade rootCategory)
        {
            // A null or invalid id matches nothing, even when the tree holds nodes.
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

            // The root and every level below it are searched.
            return children.Select(category => FindCategory(categoryId, category)).FirstOrDefault(found => found != null);
        }

        /// <summary>
        /// 获取"其他"分类
        /// </summary>
        /// <param name="rootCategory">根分类</param>
        /// <returns>返回名称为"其他"的分类节点</returns>
        private CategoryFacade FindDefaultCategory(CategoryFacade rootCategory)
        {
            // Expects a non-null root and looks only at its direct children, not at deeper levels.
            var children = rootCategory.Children;
            if (children == null)
            {
                return null;
            }

            //模板默认上传到“其他”分类下，故此处取名称为"其他"的分类节点为默认。
            return children.FirstOrDefault(category => category?.Name == "其他");
        }

        private void RefreshAllCheckState()
        {
            // Start from the mixed state; each check below overrides it only when every facade
            // agrees. On an empty list both All calls return true, so the result ends as false.
            IsAllChecked = null;
            // A null entry counts as neither checked nor unchecked, which keeps the state mixed.
            if (this.UploadFilesList.All(item => item?.IsSelected ?? false))
            {
                IsAllChecked = true;
            }

            if (this.UploadFilesList.All(item => item?.IsNotSelected ?? false))
            {
                IsAllChecked = false;
            }
        }

        private async Task ResumeCategoryTree()
        {
            var allCategories = await FetchCategoryCollection();
            // The root is the first category whose ParentId is null or invalid; any others with no
            // valid parent are not shown.
            var rootCategory = allCategories?.FirstOrDefault(category => category.ParentId == null || !category.ParentId.IsValid);
            if (rootCategory == null)
            {
                // On failure all three are cleared, and the null SelectedCategory also sets
                // CategoryId to null through the setter's leaf branch.
                this.CurrentCategoryTree = null;
                this.CurrentRootCategory = null;
                this.SelectedCategory = null;
            }
            else
            {
                this.CurrentRootCategory = new EnterpriseCategoryFacade(rootCategory, this, this.ClickCategoryCommand);
                this.CurrentCategoryTree = new List<CategoryFacade> { this.CurrentRootCategory };
                // Selecting the root raises SelectedCategoryText, whose getter chooses the "其他"
                // child as the default upload category; a root with no children becomes a leaf
                // itself and its own id is used.
                this.SelectedCategory = this.CurrentRootCategory;
                this.CurrentRootCategory.IsSelected = true;
                // Expanding the root shows its first level of children without a click.
                this.CurrentRootCategory.IsExpanded = true;
            }
        }

        private void UploadFacade_SelectionChanged(object sender, EventArgs e)
        {
            if (sender is UploadEntityFacade facade)
            {
                if (facade.IsSelected)
                {
                    // The path is added without a duplicate check, so the facade's events must
                    // alternate between checked and unchecked to keep each path listed once.
                    this.SelectedFilePaths.Add(facade.Model.SourceFilePath);
                }
                else
                {
                    this.SelectedFilePaths.Remove(facade.Model.SourceFilePath);
                }

                // Keeps the check-all box in step after each individual toggle.
                this.RefreshAllCheckState();
            }
        }
    }
}
