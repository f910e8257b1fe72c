/*
 * Ribbon button command that opens the "/enterprise/all" page through the view service and records
 * a click on it. An exception from either call is logged.
 */
using System;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Commands;

namespace Braletor.RalreNix.Commands
{
    internal class EnterpriseLibraryCommand : GoujianwuButtonCommand
    {
        private IViewService _viewService;

        /// <summary>
        /// The container lookup happens only on the first access. Later calls reuse the cached
        /// field.
        /// </summary>
        private IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

        protected override void RunCommand(object parameter)
        {
            try
            {
                ViewService.ShowPath("/enterprise/all");
                ModulesClickRecordService.TryRecordClick("/enterprise/all");


            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }
}
