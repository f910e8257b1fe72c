/*
 * Keeps the list of open projects for the project pool view and tracks which one is current.
 * Refresh loads the full list. The open, closed and changed events of the project info service
 * then keep it current. Those subscriptions are made when RevitInfoService is first read, which
 * Refresh does through LoadProjects. After each change the count and empty flag are announced
 * again and the current project is looked up again. Double-clicking a project shows its path and
 * sends a feedback record with its object count.
 */
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.ViewModels.Local
{
    [TargetView(typeof(ProjectPoolView))]
    class ProjectPoolViewModel : BaseViewModel
    {
        IApplicationService _applicationService;
        /// <summary>
        /// Set by RefreshCurrentProject; becomes null when the active project is not in Projects.
        /// </summary>
        ProjectContentModuleViewModel _currentProject;

        bool _isActivated;
        ICommand _mouseDoubleClickCommand;
        ICommand _navToLocalHomeCommand;

        IProjectContentService _projectContentService;
        ICommand _returnCommand;

        IRevitInfoService _revitInfoService;
        IViewService _viewService;

        public IApplicationService ApplicationService
        {
            get
            {
                return _applicationService ?? (_applicationService = Container.GetService<IApplicationService>());
            }
        }

        public ProjectContentModuleViewModel CurrentProject
        {
            get
            {
                return _currentProject;
            }

            set
            {
                _currentProject = value;
                OnPropertyChanged(nameof(CurrentProject));
            }
        }

        public bool IsActivated
        {
            get
            {
                return _isActivated;
            }

            set
            {
                if (_isActivated == value)
                    return;

                _isActivated = value;
                OnPropertyChanged(nameof(IsActivated));
            }
        }

        public bool IsEmpty
        {
            get
            {
                var projects = Projects;
                // Treated as empty both when Projects is null and when it has no items.
                return !(projects?.Any() ?? false);
            }
        }

        public ICommand MouseDoubleClickCommand
        {
            get
            {
                return _mouseDoubleClickCommand ?? (_mouseDoubleClickCommand = new DelegateCommand((parameter) => 
                {
                    var projectVm = parameter as ProjectContentModuleViewModel;
                    if (projectVm != null)
                    {
                        // For example, a project named "abc" shows "local/project/abc".
                        ViewService.ShowPath(string.Format("local/{0}/{1}", Name, projectVm.Name));
                        // Not awaited; errors are handled inside Feedback, so the navigation is
                        // not held up.
                        Feedback(projectVm.Project);
                    }
                }));
            }
        }

        public ICommand NavToLocalHomeCommand
        {
            get
            {
                return _navToLocalHomeCommand ?? (_navToLocalHomeCommand = new DelegateCommand((parameter) => 
                {
                    ViewService.ShowPath("/local/home");
                }));
            }
        }

        public IProjectContentService ProjectContentService
        {
            get
            {
                return _projectContentService ?? (_projectContentService = Container.GetService<IProjectContentService>());
            }
        }
        public int ProjectsCount
        {
            get
            {
                return Projects?.Count ?? 0;
            }
        }

        public IRevitInfoService RevitInfoService
        {
            get
            {
                // The three event handlers are attached once, on first read; until something reads
                // this property, no project events arrive.
                if (_revitInfoService == null)
                {
                    _revitInfoService = Container.GetService<IRevitInfoService>();
                    _revitInfoService.ProjectOpen += _revitInfoService_ProjectOpen;
                    _revitInfoService.ProjectChanged += _revitInfoService_ProjectChanged;
                    _revitInfoService.ProjectClosed += _revitInfoService_ProjectClosed;
                }

                return _revitInfoService;
            }
        }

        ICommand ReturnCommand
        {
            get
            {
                // Passed to every project view model created in this class.
                return _returnCommand ?? (_returnCommand = new DelegateCommand((parameter) => 
                {
                    ViewService.ShowPath("/local/project/projects");
                }));
            }
        }

        IViewService ViewService
        {
            get
            {
                return _viewService ?? (_viewService = Container.GetService<IViewService>());
            }
        }

        public override string Name
        {
            get { return "project"; }
        }

        public ObservableCollection<ProjectContentModuleViewModel> Projects { get; set; } = new ObservableCollection<ProjectContentModuleViewModel>();

        public override async void Refresh()
        {
            // Loading first means the count, empty flag and current-project lookup all use the
            // fresh list.
            await LoadProjects();
            RefreshProjects();
            RefreshCurrentProject();
        }

        void _revitInfoService_ProjectChanged(object sender, EventArgs e)
        {
            RefreshCurrentProject();
        }

        void _revitInfoService_ProjectClosed(object sender, EntityId e)
        {
            try
            {
                // Matched by project Id; closing a project not in the list removes nothing but
                // still re-announces.
                var projectVm = Projects?.FirstOrDefault(p => p.Project.Id == e);
                if (projectVm != null)
                {
                    Projects.Remove(projectVm);
                }
            }
            catch (Exception ex)
            {
                this.Error(ex);
            }
            // Runs even after an error, so the view always gets fresh counts.
            RefreshProjects();
            RefreshCurrentProject();
        }

        async void _revitInfoService_ProjectOpen(object sender, EntityId e)
        {
            try
            {
                var projectEntityWrapper = await RevitInfoService.GetProject(e);
                // Family projects are never added to the pool.
                if (projectEntityWrapper.Result == Result.Ok && !projectEntityWrapper.Data.IsFamilyProject)
                {
                    var project = new ProjectContentModuleViewModel(projectEntityWrapper.Data, ReturnCommand);
                    Projects.Add(project);
                }
            }
            catch (Exception ex)
            {
                this.Error(ex);
            }
            RefreshProjects();
            RefreshCurrentProject();
        }

        async void Feedback(ProjectEntity project){
            try
            {
                // The object count uses default listing criteria.
                var objectCount = (await ProjectContentService.GetContents(project.Id, new ListProjectContentCriteriaEntity())).Count;
                // fullName falls back to Name when PathName is null, empty or whitespace.
                var feedback = new FeedbackEntity { Type = FeedbackType.OpenProject, Content = new { fullName = !string.IsNullOrWhiteSpace(project.PathName) ? project.PathName : project.Name, name = project.Name, objectCount}, Module = "私有构件_本地构件" };
                await ApplicationService.Feedback(feedback);
            }
            catch (Exception ex)
            {
                this.Error(ex);
            }
        }
        async Task LoadProjects()
        {
            try
            {
                var openedProjectsWrapper = await RevitInfoService.GetOpenProjects();
                if (openedProjectsWrapper.Result == Result.Ok)
                {
                    // The list is cleared only on an Ok result, so a failed query keeps the
                    // previous projects.
                    Projects.Clear();
                    openedProjectsWrapper.Data.Select(
                        projectEntity => new ProjectContentModuleViewModel(projectEntity, ReturnCommand)).ToList().ForEach(project =>
                    {
                        Projects.Add(project);
                    });
                }
            }
            catch (Exception ex)
            {
                this.Error(ex);
            }
        }

        async void RefreshCurrentProject()
        {
            try
            {
                var projectEntityWrapper = await RevitInfoService.GetCurrentProject();
                // When the current project is a family project or the query fails, CurrentProject
                // keeps its previous value.
                if (projectEntityWrapper.Result == Result.Ok && !projectEntityWrapper.Data.IsFamilyProject)
                {
                    // Looked up by Id in the loaded list; an open project missing from Projects
                    // gives null.
                    CurrentProject = Projects?.FirstOrDefault(p => p.Project.Id == projectEntityWrapper.Data.Id);
                }
            }
            catch (Exception ex)
            {
                this.Error(ex);
            }
        }

        void RefreshProjects()
        {
            // IsEmpty and ProjectsCount are computed and have no setters, so they are announced by
            // hand whenever Projects changes.
            OnPropertyChanged(nameof(IsEmpty));
            OnPropertyChanged(nameof(ProjectsCount));
        }
    }

}
