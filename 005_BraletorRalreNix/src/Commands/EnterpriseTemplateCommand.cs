/*
 * Ribbon button command that opens "/enterprise/templet" in the view service and records a click
 * for that path. Errors are logged, not rethrown.
 */
using System;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Commands;

namespace Braletor.RalreNix.Commands
{
    internal class EnterpriseTemplateCommand : GoujianwuButtonCommand
    {
        private IViewService _viewService;

        /// <summary>
        /// Fetched from the container on first use and kept in the field after that.
        /// </summary>
        private IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());



        protected override void RunCommand(object parameter)
        {
            try
            {
                ViewService.ShowPath("/enterprise/templet");
                ModulesClickRecordService.TryRecordClick("/enterprise/templet");
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }
}
