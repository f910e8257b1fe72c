using Braletor.Goujianwu.Revit.UI;
using Braletor.Goujianwu.UI.Views.Downgrade;

namespace Braletor.RalreNix.Commands
{
	internal class DowngradeCommand : GoujianwuButtonCommand
	{
		private RevitWindow _revitMainWindow;

		private RevitWindow RevitMainWindow => _revitMainWindow
			?? (_revitMainWindow = Container.GetService<RevitWindow>());

		/// <summary>
		/// Opens the downgrade window owned by Revit's main window. Errors are logged here.
		/// </summary>
		protected override void RunCommand(object parameter)
		{
			try {
				DowngradeWindow.Get().Display(RevitMainWindow.WindowHandle);
			}
			catch (System.Exception e) {
				Error(e);
			}
		}
	}
}
