/*
 * Opens the data's NavigateUrl with the shell. When NavigateWithAuth is true, it first goes
 * through the user service's login and single sign-on. The tracking callback runs only after a URL
 * has been started, so null data or a blank URL leaves no analytics event.
 */
using System;
using System.Diagnostics;
using Braletor.Galrovio.UI.Extensions;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.RalreNix.CloudRibbon.CloudCommands
{
    internal class NavigateCloudCommand : CloudCommandBase
    {
        protected override string CommandType => "navigateToBrowser";

        private IUserService UserService => Container.GetService<IUserService>();

        protected override void Execute(CloudCommandData commandData, Action onExecuted)
        {
            try
            {
                if (commandData == null)
                {
                    return;
                }
                if (string.IsNullOrWhiteSpace(commandData.NavigateUrl))
                {
                    return;
                }

                // A null NavigateWithAuth is treated as false.
                if (commandData.NavigateWithAuth ?? false)
                {
                    // EnsureLoggedIn receives two callbacks. Whichever one it runs opens a URL and
                    // then reports tracking.
                    UserService.EnsureLoggedIn(async () =>
                    {
                        var task = await UserService.SingleSignOn(commandData.NavigateUrl);
                        // When SingleSignOn returns OK, its Data is opened in place of the plain
                        // URL. Any other result falls back to NavigateUrl unchanged.
                        Process.Start(task.Result == Result.OK ? task.Data : commandData.NavigateUrl);
                        // 执行完泳道图的链接跳转后执行我们埋点的代码:
                        onExecuted?.Invoke();
                    }, () =>
                    {
                        Process.Start(commandData.NavigateUrl);
                        onExecuted?.Invoke();
                    });
                }
                else
                {
                    Process.Start(commandData.NavigateUrl);
                    // 执行完泳道图的链接跳转后执行我们埋点的代码:
                    onExecuted?.Invoke();
                }
            }
            catch (Exception e)
            {
                // This catch only covers the synchronous path, and when it fires onExecuted is not
                // called.
                Error(e);
            }
        }
    }
}
