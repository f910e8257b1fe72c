/*
 * Ribbon command that opens the view service at the scenes path under scene; the service is cached
 * after first use, and failures are logged.
 */
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.RalreNix.Commands
{
	internal class SceneLibraryCommand : GoujianwuButtonCommand
	{
		private IViewService _viewService;
		private IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

		protected override void RunCommand(object parameter)
		{
			try {
				ViewService.ShowPath("/scene/scenes");
			}
			catch (System.Exception e) {
				Error(e);
			}
		}
	}
}
