/*
 * Ribbon command that opens the view service at the local home path and logs any failure; the
 * service is resolved once and cached.
 */
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.RalreNix.Commands
{
	internal class LocalLibraryCommand : GoujianwuButtonCommand
	{
		private IViewService _viewService;
		private IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

		protected override void RunCommand(object parameter)
		{
			try {
				ViewService.ShowPath("/local/home");
			}
			catch (System.Exception e) {
				Error(e);
			}
		}
	}
}
