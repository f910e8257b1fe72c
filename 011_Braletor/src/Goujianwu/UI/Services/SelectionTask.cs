/*
 * Launches an external dialog executable for one family-type choice and exposes that choice as a
 * Task<string>. Start finds the executable by searching a fixed set of directories recursively and
 * passes it this process's id and the task id. It then starts a timer that checks every second
 * whether the process is still alive. Complete kills the process if it is running, stops the timer
 * and sets the result. Only the first result set takes effect. A missing executable, a failed
 * start or a process found dead all complete with null.
 */
namespace Braletor.Goujianwu.UI.Services
{
    using Braletor.Goujianwu.Core;
    using Braletor.Goujianwu.Tools.Extensions;
    using Braletor.Goujianwu.Tools.Interfaces;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    class SelectionTask : RuntimeObject, IDisposable
    {
        /// <summary>
        /// Locker serializes the one-time construction of the static search-directory array, which
        /// every instance shares.
        /// </summary>
        private static readonly object Locker = new object();
        private static string[] _searchDirectories;
        private IDispatcherService _dispatcherService;
        private string ExecutableFileName { get; } = "SelectFamilyTypeDialog.exe";
        public SelectionTask()
        {
            Id = Guid.NewGuid().ToString();
            TaskCompletionSource = new TaskCompletionSource<string>();
            // The timer is created stopped. Each tick re-arms it once with a 1000 ms due time and
            // no period, so ticks never overlap. The first tick to find the process gone completes
            // the task with null.
            Monitor = new Timer((state) =>
            {
                if (!TaskProcess.IsAlive())
                {
                    Complete(null);
                    return;
                }
                Monitor.Change(1000, 0);

            }, null, Timeout.Infinite, Timeout.Infinite);
        }

        public string FamilyName { get; set; }
        public string[] FamilyTypes { get; set; }
        public string Id { get; }
        private IDispatcherService DispatcherService
        {
            get
            {
                return _dispatcherService ?? (_dispatcherService = Container.GetService<IDispatcherService>());
            }
        }

        private Timer Monitor { get; }
        private string[] SearchDirectories
        {
            get
            {
                // This is a double-checked build. The outer null test skips the lock once the
                // array exists, and the inner ?? keeps one array if two threads race here.
                if (_searchDirectories == null)
                {
                    lock (Locker)
                    {
                        _searchDirectories = _searchDirectories ?? new string[]{
                            Runtime.GetRuntimePath(),
                            Environment.CurrentDirectory,
                            Runtime.GetInstallationPath()
                        };
                    }
                }
                return _searchDirectories;
            }
        }

        private Task<string> Task
        {
            get
            {
                return TaskCompletionSource.Task;
            }
        }

        private TaskCompletionSource<string> TaskCompletionSource { get; }
        private Process TaskProcess { get; set; }
        public void Dispose()
        {
            try
            {
                if (TaskProcess.IsAlive())
                {
                    TaskProcess.Kill();
                }
                TaskProcess?.Dispose();
                Monitor.Dispose();
            } catch (Exception ex)
            {
                Error(ex);
            }
        }

        public void Complete(string familyType)
        {
            // Complete runs on the UI thread through the dispatcher service, and the synchronous
            // invoke means it returns only after this block has finished.
            DispatcherService.DispatcherInvoke(() =>
            {
                try
                {
                    if (TaskProcess.IsAlive())
                    {
                        TaskProcess.Kill();
                    }
                    StopMonitor();
                    // These checks and TrySetResult make repeated calls harmless. For example, a
                    // selection followed by the timer's null completion keeps the selection.
                    if (!TaskCompletionSource.Task.IsCompleted && !TaskCompletionSource.Task.IsCanceled && !TaskCompletionSource.Task.IsFaulted)
                    {
                        TaskCompletionSource.TrySetResult(familyType);
                    }
                } catch (Exception ex)
                {
                    Error(ex);
                }
            });
        }

        public Task<string> Start()
        {
            try
            {
                string path = GetExecutableFullPath();
                if (string.IsNullOrWhiteSpace(path))
                {
                    // With no executable found, the task completes with null immediately and no
                    // process or timer is started.
                    Complete(null);
                    return Task;
                }
                TaskProcess = new Process
                {
                    StartInfo = new ProcessStartInfo(path)
                    {
                        Arguments = $"-p {Process.GetCurrentProcess().Id} -i {Id}"
                    }
                };
                TaskProcess.Exited += TaskProcess_Exited;
                if (!TaskProcess.Start())
                {
                    // The monitor is still started after a failed start; its first tick calls
                    // Complete again, and the completion checks make that second call a no-op.
                    Complete(null);
                }
                StartMonitor();
                return Task;
            } catch (Exception ex)
            {
                Error(ex);
                // On an exception, the caller gets a separate completed null task, and the
                // TaskCompletionSource's own task is left as it was.
                return System.Threading.Tasks.Task.FromResult<string>(null);
            }
        }

        private string GetExecutableFullPath()
        {
            try
            {
                // The directories are searched in order: runtime path, current directory,
                // installation path. The first match found under the first directory that has one
                // wins. An exception in any directory, such as one that does not exist, ends the
                // whole search with null.
                return SearchDirectories.Select(dir => Directory.EnumerateFiles(dir, ExecutableFileName, SearchOption.AllDirectories).FirstOrDefault()).Where(path => !string.IsNullOrWhiteSpace(path)).FirstOrDefault();
            } catch (Exception ex)
            {
                Error(ex);
                return null;
            }
        }

        private void StartMonitor()
        {
            // A due time of 0 runs the first liveness check at once; after that, the callback's
            // own re-arming takes over.
            Monitor.Change(0, 0);
        }

        private void StopMonitor()
        {
            Monitor.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void TaskProcess_Exited(object sender, EventArgs e)
        {
            Complete(null);
        }
    }
}
