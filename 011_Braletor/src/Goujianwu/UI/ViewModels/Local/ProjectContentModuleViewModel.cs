/*
 * Shows the contents of one Revit project, narrowed by a category tree. The constructor builds the
 * project file system around a criteria editor that writes the chosen category id into each
 * listing request. It also registers the commands and their handlers, and it creates the selection
 * service and the file-system context. Refresh rebuilds the category tree, selects and expands the
 * tree's root, applies the root as the target category, clears the selection and increments
 * RefreshTrigger. When PropertyChanged reports RefreshTrigger, the handler either opens the root
 * directory or reloads the current one. A category choice reaches the listing only through
 * FiltrateContentsByCategoryCommand, which increments RefreshTrigger only when the category id
 * differs.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.CommandHandlers.Project;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using Braletor.Goujianwu.UI.FileSystem.ViewModels;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Properties;
using Braletor.Goujianwu.UI.Services;
using Braletor.Goujianwu.UI.Services.FileSystems;
using Braletor.Goujianwu.UI.Services.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using Braletor.Goujianwu.Tools.Extensions;

namespace Braletor.Goujianwu.UI.ViewModels.Local
{
    public class ProjectContentModuleViewModel : LocalContentModuleViewModel
    {
        /// <summary>
        /// The three analyze handlers are static and created on first access, so every project
        /// module shares one instance of each.
        /// </summary>
        static IExecutionDataHandler _renameHandler;
        static IExecutionDataHandler _saveAsHandler;
        static IExecutionDataHandler _searchHandler;
        /// <summary>
        /// Replaced as a whole by RefreshCategoryTree; as built there, the list holds only the root
        /// category.
        /// </summary>
        List<CategoryFacade> _categoryTree;
        /// <summary>
        /// Holds the target category that every listing request reads; created on first access
        /// through FiltrationCriteriaEditor.
        /// </summary>
        ProjectFileSystemFiltrationCriteriaEditor _filtrationCriteriaEditor;
        IProjectContentService _projectContentService;

        IFileSystemSelectionService _projectFileSystemSelectionService;

        CategoryFacade _selectedCategory;
        ICommand _filtrateContentsByCategoryCommand;

        /// <summary>
        /// project must not be null, because its Name is read for the base call before the body
        /// runs; returnCommand is registered as the Return command only when it is given.
        /// </summary>
        public ProjectContentModuleViewModel(ProjectEntity project, ICommand returnCommand = null) : base(name: project.Name, title: project.Name, type: LocalContentModuleType.Project)
        {
            this.Project = project;

            // Reading FiltrationCriteriaEditor here creates the editor, so the file system and
            // FiltrateContentsByCategoryCommand share one instance; changing its TargetCategory
            // changes what later listings ask for.
            FileSystem = new ProjectFileSystem(project, FiltrationCriteriaEditor);

            // Handlers are attached by command key, so each key passed to
            // RegisterCommandExecutedHandler must match the name under which its command is
            // registered, or the handler is tied to a different command.
            CommandProvider = new CommandProvider()
                    .RegisterCommand<ProjectContentSaveAsCommand>(name: "ProjectSaveAs")
                    .RegisterCommand<ProjectContentRenameCommand>(name: ProjectContentRenameCommand.CommandKey)
                    .RegisterCommand<OpenFileFileSystemCommand>(PredefinedCommands.ProjectContentLayout)
                    .RegisterCommandExecutedHandler("ProjectSaveAs", handler: SaveAsHandler)
                    .RegisterCommandExecutedHandler(ProjectContentRenameCommand.CommandKey, handler: RenameHandler)
                    .RegisterCommandExecutedHandler(PredefinedCommands.Search.Name(), handler: SearchHandler);

            if (returnCommand != null)
            {
                CommandProvider.RegisterCommand(PredefinedCommands.Return, new CommandEntity(returnCommand));
            }

            // The bar, context menu, default file action and breadcrumb services are all built on
            // the same CommandProvider, so they draw on one command set.
            BarActiveOperationService = new ProjectContentBarActiveOperationService2(CommandProvider);
            ContextMenuOperationService = new ProjectContentContextMenuOperationService(CommandProvider);

            Icons = new CurrentProjectIconState(project);
            FileDefaultOperationService = new ProjectContentFileDefaultOperationService(CommandProvider);

            BreadCrumbFixedOperationService = new ProjectContentBeadCrumbFixedOperationService(CommandProvider);

            // The selection service must be assigned before FileSystemContext is constructed,
            // because the context receives it.
            ProjectFileSystemSelectionService = new ProjectFileSystemSelectionService();
            FileSystemContext = new FileSystemContext(FileSystem, ProjectFileSystemSelectionService);
            FollowOperationsOf(FileSystemContext);
            // Subscribed only after FileSystemContext is assigned, since the handler dereferences
            // that context.
            PropertyChanged += OnRefreshTriggerChanged;
        }

        static IExecutionDataHandler RenameHandler => _renameHandler ?? (_renameHandler = new ProjectContentRenameAnalyzeHandler());

        static IExecutionDataHandler SaveAsHandler => _saveAsHandler ?? (_saveAsHandler = new ProjectContentSaveAsAnalyzeHandler());

        static IExecutionDataHandler SearchHandler => _searchHandler ?? (_searchHandler = new ProjectContentSearchAnalyzeHandler());


        /// <summary>
        /// Besides CategoryTree itself, the setter also notifies SelectedCategory and HasCategory,
        /// so bindings on those properties are read again.
        /// </summary>
        public List<CategoryFacade> CategoryTree
        {
            get { return _categoryTree; }
            set
            {
                _categoryTree = value;
                OnPropertyChanged();
                OnPropertyChanged("SelectedCategory");
                OnPropertyChanged(nameof(HasCategory));
            }
        }
        /// <summary>
        /// False for both a null and an empty tree.
        /// </summary>
        /// <summary>
        /// The context over the project's file system: the contents the category filter lets through.
        /// </summary>
        public FileSystemContext FileSystemContext { get; }

        public bool HasCategory
        {
            get { return CategoryTree != null && CategoryTree.Count > 0; }
        }
        /// <summary>
        /// Resolved from the container the first time it is read, then cached in the field.
        /// </summary>
        public IProjectContentService ProjectContentService => _projectContentService ?? (_projectContentService = Container.GetService<IProjectContentService>());

        public IFileSystemSelectionService ProjectFileSystemSelectionService
        {
            get { return _projectFileSystemSelectionService; }
            set
            {
                _projectFileSystemSelectionService = value;
                OnPropertyChanged();
            }
        }

        public CategoryFacade SelectedCategory => _selectedCategory;

        internal ProjectEntity Project { get; }

        ProjectFileSystemFiltrationCriteriaEditor FiltrationCriteriaEditor => _filtrationCriteriaEditor ?? (_filtrationCriteriaEditor = new ProjectFileSystemFiltrationCriteriaEditor());

        public ICommand FiltrateContentsByCategoryCommand
        {
            get
            {
                // The command is created on first read and cached, so every caller, including the
                // tree facades, runs the same delegate.
                return _filtrateContentsByCategoryCommand ?? (_filtrateContentsByCategoryCommand = new DelegateCommand(parameter =>
                    {
                        if (parameter is ICategory c)
                        {
                            // Categories are compared by Id. For example, if the target id is 5
                            // and c.Id is 5, nothing happens; if c.Id is 7, the target becomes c,
                            // RefreshTrigger is incremented and the next listing asks for
                            // CategoryId 7.
                            if (FiltrationCriteriaEditor.TargetCategory?.Id != c.Id)
                            {
                                FiltrationCriteriaEditor.TargetCategory = c;
                                RefreshTrigger++;
                            }
                        }
                    }));
            }
        }

        /// <summary>
        /// Because this method is async void, the caller regains control at the first await and
        /// cannot observe when the refresh completes.
        /// </summary>
        public override async void Refresh()
        {
            base.Refresh();

            await RefreshCategoryTree();
            //初次刷新时，选中根节点
            CategoryFacade root = CategoryTree?.FirstOrDefault();
            if (root != null)
            {
                root.IsSelected = true;
                root.IsExpanded = true;

                // If the root's id differs from the current target, this call already increments
                // RefreshTrigger once.
                FiltrateContentsByCategoryCommand.Execute(root.Model);
            }

            await ProjectFileSystemSelectionService.ClearSelection();
            // Incremented unconditionally, so the listing reloads even when the root category did
            // not change.
            RefreshTrigger++;
        }

        /// <summary>
        /// Each change of RefreshTrigger (a refresh, another category) lists the contents again.
        /// </summary>
        private async void OnRefreshTriggerChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(RefreshTrigger)) return;
            try
            {
                // The first trigger finds no current directory and opens the root; later triggers
                // reload while keeping the current directory.
                if (FileSystemContext.GetCurrentDirectory() == null) await FileSystemContext.OpenRootDirectory();
                else await FileSystemContext.RefreshFileSystem();
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        /// <summary>
        /// Keeps only one entry selected at a time: when a facade reports itself selected, every
        /// other top-level entry is set to unselected. Nested children are not scanned here.
        /// </summary>
        private void OnCategorySelectionChanged(object sender, EventArgs e)
        {
            if (sender is CategoryFacade category && category.IsSelected)
            {
                CategoryTree.Where(c => !c.Equals(category)).ToList().ForEach(c => c.IsSelected = false);
            }
        }

        private async Task RefreshCategoryTree()
        {
            ICategory category = await ProjectContentService.AggregateCategoryTree(Project.Id, 1);
            // A null result leaves the earlier tree and its event subscriptions in place.
            if (category != null)
            {
                // The aggregated root becomes the list's only entry, and the facade receives
                // FiltrateContentsByCategoryCommand along with it.
                var tree = new List<CategoryFacade>() { new ProjectCategoryFacade(category, null, FiltrateContentsByCategoryCommand) };

                // Handlers must be detached from the earlier tree before the assignment below
                // replaces it, so that discarded facades stop calling OnCategorySelectionChanged.
                CategoryTree?.ForEach(category2 => category2.SelectionChanged -= OnCategorySelectionChanged);
                tree.ForEach(category2 => category2.SelectionChanged += OnCategorySelectionChanged);

                CategoryTree = tree;
            }
        }

        void up()
        {
            // Uses the same id check as FiltrateContentsByCategoryCommand but takes the category
            // from _selectedCategory. When both sides are null the check does nothing; when only
            // _selectedCategory is null, the target is set to null, which writes a null
            // CategoryId.
            if (FiltrationCriteriaEditor.TargetCategory?.Id != _selectedCategory?.Model.Id)
            {
                FiltrationCriteriaEditor.TargetCategory = _selectedCategory?.Model;
                RefreshTrigger++;
            }
        }


        #region CurrentProjectIconState Class

        /// <summary>
        /// Picks the project icons according to whether this project is Revit's current project,
        /// and checks again on each ProjectChanged event. Disabled has neither a setter nor an
        /// initializer, so it stays null.
        /// </summary>
        class CurrentProjectIconState : ObservableObject, IUIState<ImageSource>
        {
            ImageSource _active;
            ImageSource _normal;
            IRevitInfoService _revitInfoService;

            public CurrentProjectIconState(ProjectEntity project)
            {
                Project = project;

                RevitInfoService.ProjectChanged += RevitInfoService_ProjectChanged;

                // RefreshIcon is async void, so Normal and Active stay null until
                // GetCurrentProject completes; their setters then raise change notifications.
                RefreshIcon();
            }

            public ImageSource Active
            {
                get { return _active; }
                private set
                {
                    _active = value;
                    OnPropertyChanged();
                }
            }


            public ImageSource Disabled { get; }

            public ImageSource Normal
            {
                get { return _normal; }
                private set
                {
                    _normal = value;
                    OnPropertyChanged();
                }
            }

            private ProjectEntity Project { get; }

            private IRevitInfoService RevitInfoService => _revitInfoService ?? (_revitInfoService = Container.GetService<IRevitInfoService>());

            private async void RefreshIcon()
            {
                var result = await RevitInfoService.GetCurrentProject();
                // The current-project icons are used only when the lookup succeeded and the
                // returned id equals this project's id; a failure or a different project falls
                // back to the plain icons.
                if (result.Result == Result.Succeeded && result.Data.Id == Project.Id)
                {
                    Normal = IconCurrentNormal;
                    Active = IconCurrentActive;
                }
                else
                {
                    Normal = IconNormal;
                    Active = IconActive;
                }
            }

            private void RevitInfoService_ProjectChanged(object sender, EventArgs e)
            {
                RefreshIcon();
            }

            /// <summary>
            /// IconActive and IconNormal load the same resource, as do the two current-project
            /// icons, so Active and Normal show the same image in each state.
            /// </summary>
            static ImageSource IconActive { get; } = Resources.project_normal.AsImageSource(96, 96);

            static ImageSource IconCurrentActive { get; } = Resources.project_current_normal.AsImageSource(96, 96);

            static ImageSource IconCurrentNormal { get; } = Resources.project_current_normal.AsImageSource(96, 96);

            static ImageSource IconNormal { get; } = Resources.project_normal.AsImageSource(96, 96);
        }
        #endregion

        class ProjectFileSystemFiltrationCriteriaEditor : IFileSystemFiltrationCriteriaEditor<ListProjectContentCriteriaEntity>
        {
            public ICategory TargetCategory { get; set; }
            /// <summary>
            /// criteria must not be null; the method writes TargetCategory's Id into
            /// criteria.CategoryId, or null when no target is set.
            /// </summary>
            public void SetCriteria(ListProjectContentCriteriaEntity criteria)
            {
                criteria.CategoryId = TargetCategory?.Id;
            }
        }
    }
}
