/*
 * Top-level local content view model holding three modules: recent, favourites and projects.
 * OnInitialized creates them and builds SwitchModuleCommand, then fills the project collection
 * with one module per open project. SwitchModuleCommand shows "/local/{name}" for a top-level
 * module. Otherwise it delegates to the collection that holds the name. Refresh refreshes the
 * active module, or activates the first module when none is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.ViewModels.Local;
using Braletor.Goujianwu.UI.Views;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.Attributes;

using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.UI.Commands;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.ViewModels.Local
{
    [TargetView(typeof(LocalContentView))]
    public class LocalContentViewModel : BaseViewModel
    {
        IRevitInfoService _revitInfoService;
        IViewService _viewService;


        public FavoriteContentModuleViewModel FavoriteContentModule { get; private set; }
        public string FavoriteContentModuleName { get; } = "favorite";
        public override string Name { get; } = "Local";
        public ProjectContentModuleCollectionViewModel ProjectContentModule { get; private set; }
        public string ProjectContentModuleName { get; } = "project";
        public RecentContentModuleViewModel RecentContentModule { get; private set; }
        public string RecentContentModuleName { get; } = "recent";
        public ICommand SwitchModuleCommand { get; private set; }

        /// <summary>
        /// A new list is built on each read; its order (recent, favourite, project) decides which
        /// module counts as first.
        /// </summary>
        public IEnumerable<LocalContentBaseModuleViewModel> Modules
        {
            get
            {
                return new List<LocalContentBaseModuleViewModel>()
                {
                    RecentContentModule,
                    FavoriteContentModule,
                    ProjectContentModule
                };
            }
        }

        IRevitInfoService RevitInfoService
        {
            get
            {
                return _revitInfoService ?? (_revitInfoService = Container.GetService<IRevitInfoService>());
            }
        }

        IViewService ViewService
        {
            get
            {
                return _viewService ?? (_viewService = Container.GetService<IViewService>());
            }
        }
        /// <summary>
        /// 初始化一些非dependency
        /// </summary>
        public async override void OnInitialized()
        {
            //init modules
            RecentContentModule = new RecentContentModuleViewModel(RecentContentModuleName);
            FavoriteContentModule = new FavoriteContentModuleViewModel(FavoriteContentModuleName);
            ProjectContentModule = new ProjectContentModuleCollectionViewModel(ProjectContentModuleName);

            //configuration
            SwitchModuleCommand = new DelegateCommand(parameter =>
            {
                var moduleName = parameter as string;
                if (moduleName != null)
                {
                    // Top-level names match without regard to case; for example "Recent" selects
                    // the recent module and shows "/local/recent".
                    var moduleViewModel = Modules.FirstOrDefault(m => string.Equals(moduleName, m.Name, StringComparison.InvariantCultureIgnoreCase));
                    if (moduleViewModel != null)
                    {
                        ViewService.ShowPath(string.Format("/local/{0}", moduleViewModel.Name));
                    }
                    else
                    {
                        // The fallback picks the first module that is a collection holding the
                        // name, and that collection resolves the name itself.
                        var right = Modules.Where(m => m is LocalContentModuleCollectionViewModel)
                                     .Cast<LocalContentModuleCollectionViewModel>()
                                     .FirstOrDefault(m => m.HasModule(moduleName));

                        right?.SwitchModuleCommand.Execute(moduleName);
                    }
                }
            }, parameter => parameter is string);

            await ReloadProjectModules();
        }

        public override void Refresh()
        {
            // 优先刷新活动的模块
            var activeModule = Modules.FirstOrDefault(vm => vm.IsActivated) as IRefreshable;
            if (activeModule != null)
            {
                activeModule.Refresh();
            }
            else
            {
                // 如果没有活动的模块， 激活第一个模块
                var firstModule = Modules.FirstOrDefault();
                if (firstModule != null)
                    firstModule.IsActivated = true;
            }
        }

        async Task ReloadProjectModules()
        {
            try
            {
                //projects
                var openedProjectsWrapper = await RevitInfoService.GetOpenProjects();
                // On a non-Ok result the existing project modules are left as they were.
                if (openedProjectsWrapper.Result == Braletor.Goujianwu.Tools.Basic.Result.Ok)
                {
                    // The collection is cleared before refilling, so its modules match the
                    // currently open projects. Each added module gets a Depth one deeper than the
                    // collection.
                    ProjectContentModule.Clear();
                    // Each module is built with null as the second argument, where
                    // ProjectPoolViewModel passes its return command.
                    openedProjectsWrapper.Data.Select(project =>
                        new ProjectContentModuleViewModel(project, null)).ToList().ForEach(vm =>
                        {
                            ProjectContentModule.AddModule(vm);
                        });
                }
            }
            catch (Exception ex)
            {
                this.Error(ex);
            }
        }
    }

}
