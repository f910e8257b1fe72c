/*
 * Resolves a requested assembly by searching the add-in runtime folder for a DLL named after it,
 * and reports a fixed name and priority 8. The runtime folder is looked up lazily and cached on
 * first use.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Braletor.Goujianwu.Revit.AddIn.AssemblyResolve
{
    internal class DefaultAssemblyResolver : IAssemblyResolver
    {
        private DirectoryInfo _runtimeDirectory;

        /// <summary>
        /// Built on first access from the current runtime's folder and reused afterwards, so the
        /// folder path is read only once.
        /// </summary>
        private DirectoryInfo RuntimeDirectory => _runtimeDirectory ??
                                                  (_runtimeDirectory =
                                                      new DirectoryInfo(
                                                          GoujianwuAddInRuntime.CurrentRuntime.RuntimeFolder));

        public string GetName()
        {
            return "Default assembly resolver";
        }

        public int GetPriority()
        {
            return 8;
        }

        public Assembly Resolve(AssemblyName name)
        {
            try
            {
                // Satellite resource assemblies are never searched for, so a name ending in
                // .resources yields null at once.
                if (name.Name.EndsWith(".resources", StringComparison.InvariantCultureIgnoreCase))
                    return null;

                // Subfolders of the runtime folder are searched first, each to all depths, and the
                // first match wins; only if none matches is the runtime folder itself checked. For
                // example, for the name Foo, runtime\x\y\Foo.dll is chosen over runtime\Foo.dll.
                var file = RuntimeDirectory
                               .EnumerateDirectories("*", SearchOption.TopDirectoryOnly)
                               .SelectMany(directory => directory.EnumerateFiles(name.Name + ".dll",
                                   SearchOption.AllDirectories))
                               .FirstOrDefault()
                           ?? RuntimeDirectory
                               .EnumerateFiles(name.Name + ".dll", SearchOption.TopDirectoryOnly)
                               .FirstOrDefault();

                if (file != null)
                    return Assembly.LoadFrom(file.FullName);

                return null;
            }
            catch (Exception)
            {
                // Any failure, such as an unreadable folder or a load error, is returned as null
                // rather than thrown.
                return null;
            }
        }
    }
}
