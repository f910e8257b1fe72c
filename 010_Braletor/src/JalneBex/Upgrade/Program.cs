/*
 * Entry point of the upgrade program. The static constructor starts the loader and sets the log
 * file before Main runs. Main parses the arguments and sets up the runtime for the given Revit
 * version. It then either checks silently and applies a local patch in place, or opens the upgrade
 * window. The loader is completed in a finally block on every path.
 */
using System;
using System.IO;
using CommandLine;
using Braletor.JalneBex.Goujianwu.Core;
using Braletor.JalneBex.Goujianwu.Core.Entities;
using Braletor.JalneBex.Goujianwu.UI;
using Braletor.JalneBex.Goujianwu.Services;
using Braletor.JalneBex.Upgrade.Logger;

namespace Braletor.JalneBex.Upgrade
{
    class Program
    {
        static Program()
        {
            // Started in the static constructor so it is already running before Main's first
            // statement.
            AssemblyLoader.Loader.Start();
            //Setup Log Config
            var now = DateTime.Now.ToString(LogConfig.Config.DateFormat);
         
            var id = System.Diagnostics.Process.GetCurrentProcess().Id;
            // The log goes to a "log" folder next to the executable. The file name carries the
            // start time and the process id, so two runs started in the same second still write
            // separate files.
            LogConfig.Config.LogFile = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),"log",
                $"GoujianwuUpgradeLog-[{now}]-[{id}].log");
        }

        private static bool Finish { get; set; }
        [STAThread]
        static void Main(string[] args)
        {
            var logger = LogManager.Manager.GetLogger<Program>();
            var options = new CommandLineOptions();
            try
            {

                if (Parser.Default.ParseArguments(args, options))
                {

                    // Without a version switch the parse can succeed, but nothing is initialized
                    // or upgraded.
                    if (options.RevitVersion != -1)
                    {
                        logger.Info("Upgrade started!");
                        logger.Info($"RevitVersion:{options.RevitVersion}");
                        GoujianwuRuntime.Initialize(options.RevitVersion);

                        var manager = new UpgradeManager();
                        if (options.Quiet)
                        {
                            // With a null callback, CheckUpgrade only returns the status and sends
                            // no version details to a listener.
                            var status = manager.CheckUpgrade(null);
                            // A Remote status is handed to the window, which drives the download.
                            // A Local status is applied right here with no UI. A None status does
                            // nothing.
                            if (status == UpgradeStatus.Remote)
                            {
                                logger.Info("Upgrade detected!");
                                GoujianwuViewManager.Manager.ShowUpgradeWindow(manager);
                            }
                            else if (status == UpgradeStatus.Local)
                            {
                                manager.Upgrade(null, () => { Finish = true; });
                                // Upgrade returns at once and runs on a background task. This loop
                                // keeps Main from returning until the task's completion callback
                                // sets Finish. Without it, the finally block would run Complete
                                // while files are still being replaced.
                                while (!Finish)
                                {
                                   
                                }
                            }
                        }
                        else
                        {
                             GoujianwuViewManager.Manager.ShowUpgradeWindow(manager);
                        }

                    }


                }
            }
            catch (Exception exception)
            {
                logger.Error(exception.ToString());    
            }
            finally
            {
                // Runs after success, after a logged exception and after a skipped run alike,
                // pairing with Start in the static constructor.
                AssemblyLoader.Loader.Complete();
            }
            

        }
    }
}
