/*
 * Holds three child view models (favourites, project pool, local home), reports the name of the
 * active one, and on refresh makes sure one is active. OnInitialized must run first, because
 * Current and Refresh use all three children without null checks. Current checks the children in a
 * fixed order and falls back to "home". Refresh activates home when none is active. When the pool
 * is active, Refresh also refreshes the pool's activated project.
 */
using System.Linq;

using Braletor.Goujianwu.UI.Views;
using Braletor.Goujianwu.UI.Attributes;

using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.Goujianwu.UI.ViewModels.Local
{
    [TargetView(typeof(LocalCarrierView))]
    class LocalCarrierViewModel : BaseViewModel
    {
        IViewService _viewService;

        public string Current
        {
            get
            {
                // The order decides ties: if several children are activated at once, favourites
                // wins over the pool and the pool over home.
                if (FavoriteContentViewModel.IsActivated)
                {
                    return FavoriteContentViewModel.Name;
                }
                else if (ProjectPoolViewModel.IsActivated)
                {
                    return ProjectPoolViewModel.Name;
                }
                else if (LocalHomeViewModel.IsActivated)
                {
                    return LocalHomeViewModel.Name;
                }

                // Reached only when no child is activated.
                return "home";
            }
        }

        public FavoriteContentModuleViewModel FavoriteContentViewModel { get; private set; }
        public LocalHomeViewModel LocalHomeViewModel { get; private set; }
        public ProjectPoolViewModel ProjectPoolViewModel { get; private set; }

        IViewService ViewService
        {
            get
            {
                return _viewService ?? (_viewService = Container.GetService<IViewService>());
            }
        }


        /// <summary>
        /// Creates the children that Current and Refresh dereference; calling either before this
        /// throws a null reference.
        /// </summary>
        public override void OnInitialized()
        {
            LocalHomeViewModel = new LocalHomeViewModel() ;
            FavoriteContentViewModel = new FavoriteContentModuleViewModel("favorite");
            ProjectPoolViewModel = new ProjectPoolViewModel();
        }

        public override string Name
        {
            get { return "local"; }
        }
    
        public override void Refresh()
        {
            // Home is the default, so after this at least one child is activated.
            if (!ProjectPoolViewModel.IsActivated && !FavoriteContentViewModel.IsActivated && !LocalHomeViewModel.IsActivated)
            {
                LocalHomeViewModel.IsActivated = true;
            }
            if (ProjectPoolViewModel.IsActivated) 
            {
                // Only the first project with IsActivated set is refreshed; if none is activated,
                // nothing happens.
                var currentProject = ProjectPoolViewModel?.Projects?.FirstOrDefault(project => project.IsActivated);
                currentProject?.Refresh();
            }
        }
    }
    
}
