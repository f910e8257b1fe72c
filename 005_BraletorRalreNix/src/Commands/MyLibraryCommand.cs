/*
 * Ribbon command that opens the view service at the private path and logs any failure; the service
 * is resolved once and cached.
 */
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.RalreNix.Commands
{
	internal class MyLibraryCommand : GoujianwuButtonCommand
	{
		private IViewService _viewService;
		private IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

		protected override void RunCommand(object parameter)
		{
			try {
				ViewService.ShowPath("/private");
			}
			catch (System.Exception e) {
				Error(e);
			}
		}
	}
}
