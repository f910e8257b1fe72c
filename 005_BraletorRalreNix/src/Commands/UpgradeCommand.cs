/*
 * Ribbon command that starts the path returned by copying the upgrade program to the runtime
 * folder, passing -v and the app version; failures are logged.
 */
using System.Diagnostics;
using Folders = Braletor.Goujianwu.Core.Folders;

namespace Braletor.RalreNix.Commands
{
	internal class UpgradeCommand : GoujianwuButtonCommand
	{
		protected override void RunCommand(object parameter)
		{
			try {
				Info("User clicked the button to upgrade GJW");
				Process.Start(Runtime.CopyFileToRuntimeFolder(Folders.ProgramFolder.Default.Upgrade), "-v " + Runtime.GetAppVersion());
			}
			catch (System.Exception e) {
				Error(e);
			}
		}
	}
}
