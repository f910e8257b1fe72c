/*
 * Opens a URL through the system shell as a WPF command. Url and Authentication are set by a
 * constructor or a subclass. Execute may append a from query value. When authentication is on, it
 * goes through the user service's login check and tries to exchange the URL for a single-sign-on
 * one before opening it.
 */
using System;
using System.Windows.Input;
using Braletor.Galrovio.UI.Extensions;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Commands
{
    public class BrowserCommand : LogObject, ICommand, IRaiseCanExecuteChanged
    {
        #region Properties

        protected bool Authentication { get; set; }

        protected string Url { get; set; }

        private IUserService UserService
        {
            // Resolved from the container on first use and cached in _userService.
            get { return _userService ?? (_userService = Container.GetService<IUserService>()); }
        }

        #endregion

        #region Methods

        public BrowserCommand()
        {
        }

        public BrowserCommand(string url, bool authentication = false)
        {
            Url            = url;
            Authentication = authentication;
        }

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public virtual void Execute(object parameter)
        {
            // Nothing happens until a Url is set, so a subclass whose configured link is null
            // stays inert.
            if (string.IsNullOrWhiteSpace(Url))
                return;

            // Only an exact WishCommand appends a non-blank string parameter. For example, Url
            // "…?a=1" with parameter "menu" gives "…?a=1&from=menu"; any other type or parameter
            // keeps Url unchanged.
            var finalUrl = GetType() == typeof(WishCommand) && null != parameter && parameter is string from && !string.IsNullOrWhiteSpace(from) ? Url + "&from=" + from : Url;

            try
            {
                // EnsureLoggedIn receives two callbacks. The first requests a sign-on URL and
                // opens it when the result is Success, otherwise the plain URL. The second opens
                // the plain URL directly.
                if (Authentication)
                    UserService.EnsureLoggedIn(async () => {
                                                   var result = await UserService.SingleSignOn(finalUrl);
                                                   System.Diagnostics.Process.Start(result.Result == Result.Success ? result.Data : finalUrl);
                                               },
                                               () => System.Diagnostics.Process.Start(finalUrl));
                else
                    System.Diagnostics.Process.Start(finalUrl);
            }
            catch(Exception ex)
            {
                // Failures raised while starting the process are logged instead of propagating to
                // the caller.
                Error(ex);
            }
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Events

        public event EventHandler CanExecuteChanged;

        #endregion

        #region Fields

        private IUserService _userService;

        #endregion
    }
}
