/*
 * Entry point of the upgrade tool. The static constructor prepares assemblies and the log file
 * path before Main runs. Main parses the command line, sets up the shared container and
 * dispatcher, then hands off to Run. Run either checks quietly and acts only when an upgrade is
 * found, or always opens the upgrade dialog. AssemblyLoader is started first and completed in
 * Main's finally block, even when parsing or the upgrade throws.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using CommandLine;
using Braletor.Goujianwu.Core.Entities.Upgrade;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Shell;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.IoC.Extensions;
using Braletor.Goujianwu.Tools.IoC.Interfaces;
using Braletor.Goujianwu.Upgrade.Logger;
using Braletor.Goujianwu.Upgrade.Services;
using Braletor.Goujianwu.UI.Views;

namespace Braletor.Goujianwu.Upgrade
{
    internal class Program
    {
        private static ILog _logger;
        
        static Program()
        {
            #region Deploy Logger

            //Move all resources into current folder
            AssemblyLoader.Loader.Start();

            // The timestamp and process id make the log name unique per run, so two upgrader
            // instances never share one file.
            var timeString = DateTime.Now.ToString(LogConfig.Config.DateFormat);
            var pid = Process.GetCurrentProcess().Id;
            var path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            if (path != null)
            {
                LogConfig.Config.LogFile =
                    System.IO.Path.Combine(path, "log", $"GoujianwuUpgradeLog-[{timeString}]-[{pid}].log");
            }

            #endregion
        }

        private static bool Finish { get; set; }

        /// <summary>
        /// The logger is created on first use, which comes after the static constructor has set
        /// LogConfig's file path.
        /// </summary>
        private static ILog Logger => _logger ?? (_logger = LogManager.Manager.GetLogger<Program>());

        /// <summary>
        /// WPF windows need a single-threaded apartment, so the dialog shown later depends on this
        /// attribute.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            var options = new CommandLineOptions();

            try
            {
                // When parsing fails, nothing is registered and the program just exits; the
                // finally block still runs.
                if (Parser.Default.ParseArguments(args, options))
                {
                    IContainer container = SimpleContainer.Container;

                    new GoujianwuApp("Revit", options.RevitVersion.ToString()).Initialize(container);

                    container.Singleton<IDispatcherService, DispatcherService>();

                    Run(options);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.ToString());
            }
            finally
            {
                AssemblyLoader.Loader.Complete();
            }
        }

        private static void Run(CommandLineOptions options)
        {
            Logger.Info("Upgrade started!");
            Logger.Info($"RevitVersion:{options.RevitVersion}");
            
            IGoujianwuUpgrade upgrade = new UpgradeManager();

            if (options.Quiet)
            {                 
                // Blocking on Result keeps the check synchronous. Statuses other than the two
                // handled below end the run with no window.
                var status = upgrade.CheckUpgrade(null).Result;

                if (status == UpgradeStatus.NormalUpgrade)
                {
                    Logger.Info("Upgrade detected!");
                    ShowWindow(upgrade);
                }
                else if (status == UpgradeStatus.HotUpgrade)
                {
                    // A hot upgrade is applied at once, with no dialog.
                    upgrade.Upgrade();
                }
            }
            else
            {
                ShowWindow(upgrade);
            }
        }

        private static void ShowWindow(IGoujianwuUpgrade upgrade)
        {
            // View models are registered before the dialog is built, so the dialog's bindings can
            // resolve them.
            UI.AttachedServices.ViewModelLocator.Register();
            (Application.Current ?? new Application()).Run(
                new UpgradeDialog
                    {
                        UpgradeManager = upgrade
                    });
        }
    }
}
