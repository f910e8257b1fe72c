/*
 * Resolves assemblies the runtime cannot find by asking registered resolvers in priority order.
 * One instance exists through Loader, and its constructor registers the default resolver. Other
 * resolvers, such as the Revit core one, are added later through RegisterResolver. Start hooks the
 * AppDomain AssemblyResolve event and Complete or Dispose unhooks it, so resolvers only act
 * between those calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Braletor.Goujianwu.Revit.AddIn.AssemblyResolve;

namespace Braletor.Goujianwu.Revit.AddIn
{
    public class AssemblyLoader : IDisposable
    {
        public static AssemblyLoader Loader { get; } = new AssemblyLoader();
        /// <summary>
        /// Static, so the set outlives any instance; adding an instance it already holds has no
        /// effect.
        /// </summary>
        private static HashSet<IAssemblyResolver> _resolvers;
        private bool _disposed;

        private AssemblyLoader()
        {
            RegisterResolver(new DefaultAssemblyResolver());
        }

        private HashSet<IAssemblyResolver> Resolvers
        {
            get { return _resolvers ?? (_resolvers = new HashSet<IAssemblyResolver>()); }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void RegisterResolver(IAssemblyResolver resolver)
        {
            Resolvers.Add(resolver);
        }

        public void Start()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            }
            _disposed = true;
        }

        internal void Complete()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// The lock serializes resolution, and Monitor is reentrant, so a nested resolve on the
        /// same thread does not deadlock. The lowest priority value is asked first. Select is lazy,
        /// so resolvers after the first non-null result are never called, and ties fall in the hash
        /// set's unspecified order. Any exception gives null, and the runtime reports its usual
        /// load failure.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                Monitor.Enter(this);
                var assemblyName = new AssemblyName(args.Name);
                return
                    Resolvers.OrderBy(resolver => resolver.GetPriority())
                        .Select(resolver => resolver.Resolve(assemblyName))
                        .FirstOrDefault(assembly => null != assembly);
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
    }
}
