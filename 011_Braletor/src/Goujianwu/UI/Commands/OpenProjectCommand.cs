/*
 * An ICommand that shows a project's page when its parameter is a ProjectContentModuleViewModel,
 * using the path RootPath, "/" and the view model's name. For example, the name Demo gives
 * local/project/Demo. It is always enabled and never raises CanExecuteChanged, and any other
 * parameter is ignored.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.ViewModels.Local;

namespace Braletor.Goujianwu.UI.Commands
{
    internal class OpenProjectCommand : LogObject, ICommand
    {
        private IViewService _viewService;
        public IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());
        public bool CanExecute(object parameter)
        {
            return true;
        }

        //勿删：this field is required for Command
        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if (parameter is ProjectContentModuleViewModel viewModel)
                ViewService.ShowPath(RootPath + "/" + viewModel.Name);
        }

        public string RootPath { get; set; } = "local/project";
    }
}
