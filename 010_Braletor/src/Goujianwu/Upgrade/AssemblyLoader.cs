using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Braletor.Goujianwu.Upgrade
{
    /// <summary>
    /// Class to load assemblies from embedded resources or from the installation folder.
    /// </summary>
    public class AssemblyLoader : IDisposable
    {
        bool _disposed;

        private AssemblyLoader()
        {
        }

        internal static AssemblyLoader Loader { get; } = new AssemblyLoader();

        /// <summary>
        /// Start loading service. Call this method AFTER resources are properly loaded.
        /// </summary>
        public void Start()
        {
            // Each call adds another subscription. Complete or Dispose removes one, so calling
            // Start twice would run the handler twice per lookup.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

       protected virtual string LocateAssembly(AssemblyName name)
        {
            var file = name.Name + ".dll";
            var pdb = name.Name + ".pdb";
            // The symbol copy is best effort and yields an empty path when absent. The dll copy
            // throws when no match exists under the program path; the catch below turns that into
            // a null result.
            UpgradeRuntime.CurrentRuntime.CopyFileToRuntimeFolder(pdb, true);
            return UpgradeRuntime.CurrentRuntime.CopyFileToRuntimeFolder(file);
        }

        internal void Complete()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
        }

        Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
           var logger = Logger.LogManager.Manager.GetLogger<AssemblyLoader>();
            try
            {
                // The lock serialises resolution so concurrent lookups do not copy or load the
                // same file at once.
                System.Threading.Monitor.Enter(this);
                var name = new AssemblyName(args.Name);
                logger.Info("AppDomain trying to resolve assembly:" + name.FullName);
                // Satellite resource assemblies are not supplied here. Returning null lets the
                // runtime fall back to neutral resources.
                if (name.Name.EndsWith(".resources", StringComparison.InvariantCultureIgnoreCase))
                {
                    return null;
                }
                var stream =
                    Assembly.GetExecutingAssembly()
                        .GetManifestResourceStream(this.GetType().Namespace + ".Resources." + name.Name + ".dll");
                if (stream != null)
                {
                    byte[] buff = new byte[stream.Length];
                    stream.Position = 0;
                    stream.Read(buff, 0, buff.Length);
                    return Assembly.Load(buff);;
                }
                var file = LocateAssembly(name);

                logger.Info("Assembly at:" + file);
                if (!File.Exists(file))
                {
                    logger.Error("Assembly not exist:" + file);
                    return null;
                }

                // This loads the copy in the runtime folder, not the file under the program path.
                return Assembly.LoadFrom(file);
            }
            catch (Exception exception)
            {
                logger.Error(exception.ToString());
                return null;
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Implementation of IDisposable.Dispose according to model: http://msdn.microsoft.com/en-us/library/b1yfkh5e(VS.90).aspx
        /// Override Dispose(bool) method to handle Dispose of child classes.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);

            // Remove this from finalization queue
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Virtual Dispose(bool) implementation to ensure type resposibility
        /// </summary>
        /// <param name="disposing">Indicates if dispose resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first.
            if (this._disposed)
            {
                return;
            }

            if (disposing)
            {
                AppDomain.CurrentDomain.AssemblyResolve -= this.CurrentDomain_AssemblyResolve;

                // Here you MUST dispose resources only of THIS type
            }

            this._disposed = true;
        }

        #endregion
    }
}
