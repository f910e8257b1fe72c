/*
 * Runs as a helper process that shows a family type picker on behalf of another process and
 * reports the choice back over a named pipe. Startup parses the target process id and a task id,
 * connects an IPC client to that process, and asks it for the family name and type names for the
 * task. It then shows SelectFamilyTypeDialog and sends back the confirmed type. A one-second timer
 * ends this process once the target is gone. Dependency DLLs that normal lookup cannot find are
 * loaded from resources embedded in this assembly.
 */
using Braletor.Goujianwu.Communication.Interfaces;
using Braletor.Goujianwu.IPC;
using Braletor.Galrovio.UI.Views;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;

namespace Braletor.Galrovio.UI
{
    public class App
        : Application
    {
        static App()
        {
            // Registered in the static constructor so the handler is in place before Main runs and
            // before any dependency is first needed.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var name = new AssemblyName(args.Name);

            // The resource name comes from the simple assembly name, so "Foo, Version=..." looks
            // up "Braletor.Galrovio.UI.Resources.Foo.dll". Returning null lets the runtime report
            // the load failure as usual.
            var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream($"Braletor.Galrovio.UI.Resources.{name.Name}.dll");
            if (stream == null)
            {
                return null;
            }

            var data = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(data, 0, data.Length);

            return Assembly.Load(data);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // Stays -1 unless a selection is confirmed and sent back, so a parse failure, missing
            // data, a cancel or an exception all exit with -1.
            var exitCode = -1;
            try
            {
                var options = new CommandLineOptions();
                // Returns false when a required option (-p or -i) is missing or malformed, and
                // then nothing else runs.
                if (CommandLine.Parser.Default.ParseArguments(e.Args, options))
                {
                    var ipcClient = NamedPipeIPCClient<ISelectFamilyTypeIPCService>.Create(options.TargetProcessId);
                    // Due time 0 runs the check at once, then every 1000 ms. GetProcessById throws
                    // ArgumentException when no process has that id.
                    var checkingTimer = new System.Threading.Timer(
                        state =>
                        {
                            try
                            {
                                Process.GetProcessById(options.TargetProcessId);
                            }
                            catch (ArgumentException)
                            {
                                // 进程已经退出
                                Environment.Exit(-1);
                            }
                        },
                        null,
                        0,
                        1000);
                    var service = ipcClient.ChannelFactory.CreateChannel();
                    // If either call returns null, no dialog is shown and the process exits with
                    // -1.
                    if (service.GetFamilyName(options.TaskId) is { } familyName)
                    {
                        if (service.GetFamilyTypes(options.TaskId) is { } familyTypes)
                        {
                            var dialog = new SelectFamilyTypeDialog
                            {
                                FamilyName = familyName,
                                FamilyTypes = familyTypes,
                            };
                            // ShowDialog returns bool?, so only an explicit true counts as a
                            // confirmation.
                            if (dialog.ShowDialog() is true)
                            {
                                service.OnFamilyTypeSelected(options.TaskId, dialog.SelectedFamilyType);
                                exitCode = 0;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only written to the console, and the exit code stays -1.
                Console.WriteLine(ex);
            }
            finally
            {
                // Always ends the process here, so the WPF message loop never goes on after the
                // dialog closes.
                Environment.Exit(exitCode);
            }
        }
    }
}
