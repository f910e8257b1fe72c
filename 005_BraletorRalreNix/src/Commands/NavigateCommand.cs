/*
 * A button command that opens a web page in the default handler. When authentication is requested,
 * it goes through the user service's login check. The first callback tries single sign-on and uses
 * the returned URL only on Success, and otherwise the plain URL. The second callback opens the
 * plain URL directly.
 */
using System;
using System.Diagnostics;
using Braletor.Galrovio.UI.Extensions;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.RalreNix.Commands
{
    internal class NavigateCommand : GoujianwuButtonCommand
    {
        private IUserService _userService;

        public NavigateCommand(string url, bool auth = false)
        {
            NavigatingUrl = url;
            Authentication = auth;
        }

        protected bool Authentication { get; }
        protected string NavigatingUrl { get; }

        /// <summary>
        /// The service is looked up from the container on first use and then reused.
        /// </summary>
        private IUserService UserService => _userService ?? (_userService = Container.GetService<IUserService>());

        protected override void RunCommand(object parameter)
        {
            try
            {
                if (Authentication)
                {
                    // The try block covers only the synchronous part. Exceptions thrown after the
                    // await inside this async lambda do not reach the catch below.
                    UserService.EnsureLoggedIn(async () =>
                    {
                        var singleSignOnUrl = await UserService.SingleSignOn(NavigatingUrl);
                        OpenWebPage(singleSignOnUrl.Result == Result.Success ? singleSignOnUrl.Data : NavigatingUrl);
                    },
                    () =>
                    {
                        OpenWebPage(NavigatingUrl);
                    });
                    // Returning here keeps the page from being opened a second time by the line
                    // below.
                    return;
                }

                OpenWebPage(NavigatingUrl);
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        private static void OpenWebPage(string url)
        {
            // Only absolute http or https URLs are started. Relative paths, file URIs or null are
            // skipped silently.
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(url);
            }
        }
    }
}
