/*
 * Starts a shared cloud-messaging client for the signed-in user and shows each server message as a
 * desktop notification. Initialize first checks the installed GDP version from the registry
 * against a configured list of bad versions. It then subscribes to server messages and, if a user
 * can be fetched, starts the client with that user's id. A user-status change restarts the client.
 * When the client reports an exception, the nested handler downloads and silently runs the GDP
 * installer, and on success calls Start again with a higher retry count.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Config;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Message;
using Braletor.Goujianwu.Tools.OS;
using Braletor.Goujianwu.Tools.Serialization;

namespace Braletor.Goujianwu.Services.Services
{
    internal class BraletorCloudMessagingDaemon: RuntimeObject, IGcmDaemon
    {
        private Tools.Interfaces.IDispatcherService _dispatcherService;
        private string _gdpCurrentVersion;
        private GlobalMeta _meta;
        private IUserService _userService;
        private IViewService _viewService;

        /// <summary>
        /// Resolved from the container on first use and cached; the other lazy properties below
        /// work the same way.
        /// </summary>
        private Tools.Interfaces.IDispatcherService DispatcherService => _dispatcherService ?? (_dispatcherService = Container.GetService<Tools.Interfaces.IDispatcherService>());

        /// <summary>
        /// 处理gdp当前的版本号
        /// </summary>
        private string GdpCurrentVersion
        {
            get
            {
                // Only a non-blank value is cached, so a missing registry value is read again on
                // every access.
                if (string.IsNullOrWhiteSpace(_gdpCurrentVersion))
                {
                    _gdpCurrentVersion = RegistryHelper.GetRegistryData(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Braletor\GDP\2.0", "Version");
                }
                return _gdpCurrentVersion;
            }
        }

        private GlobalMeta Meta => _meta ?? (_meta = Container.GetService<GlobalMeta>());

        private IUserService UserService => _userService ?? (_userService = Container.GetService<IUserService>());

        private IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

        public void Destroy()
        {
            // Disposes the shared client but leaves the event subscriptions made in Initialize in
            // place.
            GCMClient.Client.Dispose();
        }

        public async void Initialize()
        {
            try
            {
                if (CanInitialize())
                {
                    // Subscribed before the user lookup, so messages are handled even if fetching
                    // the user fails and Start is never called.
                    GCMClient.Client.ServerMessageReceived += OnServerMessageReceived;

                    var result = await UserService.GetUser();
                    if (result.Result == Tools.Basic.Result.Success)
                    {
                        // The status handler is only attached once a user has been fetched, so
                        // later status changes restart the client with the new user id.
                        UserService.UserStatusChanged += OnUserStatusChanged;
                        Start($"{result.Data.Id}");
                    }
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
        /// <summary>
        /// 能不能成功初始化gdp
        /// </summary>
        /// <returns></returns>
        private bool CanInitialize()
        {
            try
            {
                Info("checking if gcm should be initialized.");

                Info($"gdp current version: {GdpCurrentVersion}");
                // If Meta or its list is null, joining a single empty string logs "[]".
                Info($"gdp bad versions:[{string.Join(", ", Meta?.GdpBadVersions ?? new[]{ string.Empty })}]");

                // 拿到配置文件里面的gdp版本号和当前gdp的版本号，如果一样就return false
                if (!string.IsNullOrWhiteSpace(GdpCurrentVersion))
                {
                    // Comparison is case-insensitive through IsGdpCurrentVersion. A blank current
                    // version skips this check, so initialization goes ahead.
                    if (Meta?.GdpBadVersions?.Any() == true && Meta.GdpBadVersions.Any(IsGdpCurrentVersion))
                    {
                        Info("gdp current version is among gdp bad versions. gcm will not be initialized!");
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception here is only logged; execution falls through and the method still
                // returns true.
                Error($"error on check whether gcm should be initialized. {e}");
            }

            Info("gcm will be initialized!");
            return true;
        }

        private void OnServerMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            // The handler body runs through the dispatcher, and any failure is logged inside the
            // dispatched action.
            DispatcherService.DispatcherInvoke(() =>
            {
                try
                {
                    Info(e.Message);

                    // The message body is expected to be JSON with Pascal-case property names.
                    var notification = JsonSerializer.GetSerializer(JsonSerializeType.Pascal)
                        .Deserialize<NotificationEntity>(e.Message);

                    ViewService.ShowNotification(notification);
                }
                catch (Exception ex)
                {
                    Error(ex.ToString());
                }
            });
        }

        private async void OnUserStatusChanged(object sender, Tools.Events.GeneralEventArgs<Core.Entities.Authentication.UserStatus> e)
        {
            try
            {
                var result = await UserService.GetUser();
                if (result.Result == Tools.Basic.Result.Success)
                {
                    Start($"{result.Data.Id}");
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        private void Start(string id, int retries = 0)
        {
            try
            {
                // With retries counting from 0, this allows at most four start attempts (0 to 3);
                // later calls do nothing.
                if (retries <= 3)
                {
                    // Stopping first means a restart after a status change or a retry does not
                    // leave a previous session running.
                    GCMClient.Client.Stop();
                    GCMClient.Client.Start(Meta.GdpAppName, $"{Runtime.GetGoujianwuVersion().ToLower().Replace("v", "")}.0", id, new BraletorCloudMessagingExceptionHandler(e => Start(id, retries + 1)));
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
        private bool IsGdpCurrentVersion(string v)
        {
            return string.Equals(v, GdpCurrentVersion, StringComparison.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// Logs client exceptions and, after a successful reinstall of GDP, invokes the callback it
        /// was given to restart the client.
        /// </summary>
        private class BraletorCloudMessagingExceptionHandler : RuntimeObject, IGCMClientExceptionHandler
        {
            private GlobalMeta _meta;

            internal BraletorCloudMessagingExceptionHandler(Action<Exception> handled)
            {
                ExceptionHandled = handled;
            }

            private Action<Exception> ExceptionHandled { get; }
            private GlobalMeta Meta => _meta ?? (_meta = Container.GetService<GlobalMeta>());

            public void HandleException(Exception e)
            {
                try
                {
                    Error(e);

                    // Runs the download and install on a background task so HandleException
                    // returns immediately.
                    Task.Run(() =>
                    {
                        try
                        {
                            using (var wc = new System.Net.WebClient())
                            {
                                // A new file name each time, and only an installer whose signature verifies is run.
                                var tempFile = new FileInfo("gdp.exe").GenerateTempFile().FullName;
                                wc.DownloadFile(Meta.GdpSetupUrl, tempFile);
                                // If verification fails, the task's result is false and the
                                // installer is never started.
                                if (!new X509Certificate2(X509Certificate.CreateFromSignedFile(tempFile)).Verify()) return false;

                                var proc = new System.Diagnostics.Process
                                {
                                    StartInfo = new System.Diagnostics.ProcessStartInfo(tempFile, "/VERYSILENT")
                                };

                                proc.Start();
                                proc.WaitForExit();

                                // Only a zero exit code from the installer counts as success.
                                return proc.HasExited && proc.ExitCode == 0;
                            }
                        }
                        catch (Exception ex)
                        {
                            Error(ex);
                            return false;
                        }
                    }).ContinueWith(task =>
                    {
                        // Reading Result would rethrow if the task had faulted. The body above
                        // catches its own exceptions and returns false, so failures end here
                        // without a restart.
                        if (task.Result)
                        {
                            // The exception argument is null because the callback only triggers a
                            // new Start.
                            ExceptionHandled?.Invoke(null);
                        }
                    });
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            }
        }
    }
}
