/*
 * Ribbon command that opens the view service at the local project path and logs any failure.
 */
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.RalreNix.Commands
{
	internal class ProjectLibraryCommand : GoujianwuButtonCommand
	{
		private IRevitInfoService _revitInfoService;
		private IViewService _viewService;
		private IRevitInfoService RevitInfoService => _revitInfoService ?? (_revitInfoService = Container.GetService<IRevitInfoService>());
		/// <summary>
		/// Resolved from the container on first access and cached in the field above for later
		/// runs.
		/// </summary>
		private IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

		protected override void RunCommand(object parameter)
		{
			try {
				ViewService.ShowPath("/local/project");
			}
			catch (System.Exception e) {
				Error(e);
			}
		}
	}
}
