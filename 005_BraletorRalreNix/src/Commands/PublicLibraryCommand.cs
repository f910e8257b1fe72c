/*
 * Ribbon command that opens the view service at the public path; the service is resolved on first
 * use, and failures are logged.
 */
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.RalreNix.Commands
{
	internal class PublicLibraryCommand : GoujianwuButtonCommand
	{
		private IViewService _viewService;
		private IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

		protected override void RunCommand(object parameter)
		{
			try {
				ViewService.ShowPath("/public");
			}
			catch (System.Exception e) {
				Error(e);
			}
		}
	}
}
