/*
 * Resolves dependency assemblies that the runtime cannot find by itself, by copying a matching DLL
 * into the runtime folder and loading it from there. Start subscribes the handler to the current
 * AppDomain's AssemblyResolve event, and Complete or Dispose unsubscribes it. For each request the
 * handler asks LocateAssembly for a path, checks that the file exists and loads it, logging each
 * step. Any failure yields null, so the runtime's normal load error stands.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Braletor.JalneBex.Goujianwu.Revit.Addin.Logger;

namespace Braletor.JalneBex.Goujianwu.Revit.Addin
{
    /// <summary>
    /// Helper class to solve the problem of not finding dependency assemblies
    /// </summary>
    public class AssemblyLoader : IDisposable
    {
        #region Static member

        /// <summary>
        /// Singleton instance of <see cref="AssemblyLoader"/>
        /// </summary>
        internal static AssemblyLoader Loader { get; } = new AssemblyLoader();

        #endregion

        /// <summary>
        /// Makes a second Dispose call a no-op.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Private constructor
        /// </summary>
        private AssemblyLoader() { }

        /// <summary>
        /// Start AssemblyResolve event
        /// </summary>
        public void Start()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// Process AssemblyResolve
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="args">Assembly full name</param>
        /// <returns></returns>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                // Serializes concurrent resolve requests, so two threads cannot copy or load the
                // same file at once; the finally block releases it on every path.
                Monitor.Enter(this);
                ILog log = LogManager.Manager.GetLogger<AssemblyLoader>();

                var assemblyName = new AssemblyName(args.Name);
                // Satellite resource lookups return null at once, so the runtime falls back to the
                // neutral resources instead of a copy being searched for.
                if (assemblyName.Name.EndsWith(".resources", StringComparison.InvariantCultureIgnoreCase))
                    return null;

                log.Info($"AppDomain trying to resolve assembly:{assemblyName.FullName}");

                // Throws FileNotFoundException when no such DLL is installed; the catch turns that
                // into null.
                string targetPath = LocateAssembly(assemblyName);

                log.Info($"Assembly at:{targetPath}");

                if (!File.Exists(targetPath))
                {
                    log.Error($"Assembly not exist:{targetPath}");
                    return null;
                }

                Assembly ret = Assembly.LoadFrom(targetPath);
                // Null here means resolution fails rather than returning a missing assembly.
                if (ret == default(Assembly))
                {
                    log.Error($"Fail to load assembly:{targetPath}");
                    return null;
                }

                return ret;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Complete process AssemblyResolve
        /// </summary>
        internal void Complete()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// Locate assembly by AssemblyName
        /// </summary>
        /// <param name="name">AssemblyName</param>
        /// <returns></returns>
        protected virtual string LocateAssembly(AssemblyName name)
        {
            // Only the simple name is used, so version and culture are ignored and any file named
            // Foo.dll matches.
            string assemblyFile = $"{name.Name}.dll";

            // Passing false makes a missing file throw instead of returning an empty path.
            return GoujianwuAddinRuntime.CurrentRuntime.CopyFileToRuntimeFolder(assemblyFile, false);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clean managed object
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;

            if (disposing)
            {
                // Mirrors Complete; removing a handler that is not subscribed does nothing.
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            }

            _disposed = true;
        }
    }
}
