/*
 * Search command that logs the ribbon text box's text and opens the view service's search path
 * with it.
 */
using Autodesk.Windows;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.RalreNix.Extensions;

namespace Braletor.RalreNix.Commands
{
	/// <summary>
	///		搜索命令
	/// </summary>
	public class SearchCommand : GoujianwuButtonCommand
	{
		private IViewService _viewService;
		private IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

		protected override void RunCommand(object parameter)
		{
			try {
				// Any other parameter gives null here, so the search path is shown with a null
				// query.
				var searchText = parameter as RibbonTextBox;
				Info("Searching " + searchText?.TextValue);
				ViewService.ShowPath("/search", searchText?.TextValue);
			}
			catch (System.Exception e) {
				Error(e);
			}
		}
	}
}
