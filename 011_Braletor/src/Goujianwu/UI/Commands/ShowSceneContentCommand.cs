/*
 * Navigates the view service to a scene module's path when executed with a
 * SceneContentModuleViewModel; any other parameter does nothing.
 */
using System;
using System.Windows.Input;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.ViewModels.Scene;

namespace Braletor.Goujianwu.UI.Commands
{
    internal class ShowSceneContentCommand : LogObject, ICommand
    {
        #region Properties

        public IViewService ViewService
        {
            // Resolved from the container on first use and cached in _viewService.
            get { return _viewService ?? (_viewService = Container.GetService<IViewService>()); }
        }

        /// <summary>
        /// Path prefix joined with a slash; "scene" and a module named Doors give "scene/Doors".
        /// </summary>
        public string RootPath { get; set; } = "scene";

        #endregion

        #region Methods

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            if (parameter is SceneContentModuleViewModel scene)
            {
                // Only the path is supplied; the second argument is null.
                ViewService.ShowPath(RootPath + "/" + scene.Name, null);
            }
        }

        #endregion

        #region Events

        public event EventHandler CanExecuteChanged;

        #endregion

        #region Fields

        private IViewService _viewService;

        #endregion
    }
}
