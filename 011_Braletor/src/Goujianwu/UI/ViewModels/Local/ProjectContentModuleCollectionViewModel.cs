/*
 * Keeps a collection of project modules in step with the projects Revit reports. When a project
 * opens, the collection fetches that project and adds a ProjectContentModuleViewModel for it,
 * unless it is a family project. When a project closes, the module whose project id matches is
 * removed. The Revit info service is resolved from the container the first time it is used, which
 * is in the constructor when the handlers are attached. Each handler passes its exceptions to
 * Error, so a failure drops only that one update.
 */
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Properties;
using System;
using System.Linq;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;

namespace Braletor.Goujianwu.UI.ViewModels.Local
{
    public class ProjectContentModuleCollectionViewModel : LocalContentModuleCollectionViewModel
    {

        IRevitInfoService _revitInfoService;
        public ProjectContentModuleCollectionViewModel(String name) : base(name, "项目已载入构件", LocalContentModuleType.Project)
        {
            Icons = new IconState(Resources.icon_project_24_fa5a5a.AsImageSource(96, 96))
            {
                Active = Resources.icon_project_24_fa5a5a.AsImageSource(96, 96)
            };

            RevitInfoService.ProjectOpen += RevitInfoService_ProjectOpen;
            RevitInfoService.ProjectClosed += RevitInfoService_ProjectClosed;
            RevitInfoService.ProjectChanged += RevitInfoService_ProjectChanged;
        }

        IRevitInfoService RevitInfoService => _revitInfoService ?? (_revitInfoService = Container.GetService<IRevitInfoService>());

        private void RevitInfoService_ProjectChanged(object sender, EventArgs e)
        {
        }

        void RevitInfoService_ProjectClosed(object sender, EntityId e)
        {
            try
            {
                // Only project modules are candidates, and the first one whose project id equals
                // the closed id is taken; when none matches, nothing is removed and no change is
                // raised.
                var module = Modules.FirstOrDefault(m => m is ProjectContentModuleViewModel pc && pc.Project.Id == e);
                if (module != null)
                {
                    RemoveModule(module);
                    OnPropertyChanged(nameof(Modules));
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }
        private async void RevitInfoService_ProjectOpen(object sender, EntityId e)
        {
            try
            {
                var result = await RevitInfoService.GetProject(e);
                // A failed lookup and a family project both leave the collection unchanged.
                if (result.Result == Result.Succeeded && !result.Data.IsFamilyProject)
                {
                    AddModule(new ProjectContentModuleViewModel(result.Data));
                    OnPropertyChanged(nameof(Modules));
                }

            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }
    }
}
