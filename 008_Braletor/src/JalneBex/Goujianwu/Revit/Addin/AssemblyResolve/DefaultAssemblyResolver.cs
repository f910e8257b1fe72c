/*
 * Loads a requested assembly by copying "<simple name>.dll" into the add-in runtime folder and
 * loading it from that copy. Resource requests, a missing copied file and any thrown exception all
 * return null instead of throwing.
 */
using System;
using System.IO;
using System.Reflection;
using Braletor.JalneBex.Goujianwu.Revit.Addin.Logger;

namespace Braletor.JalneBex.Goujianwu.Revit.Addin.AssemblyResolve
{
    internal class DefaultAssemblyResolver:IAssemblyResolver
    {
        private static ILog Logger
        {
            get
            {
                return LogManager.Manager.GetLogger<DefaultAssemblyResolver>();
            }
        }

        public string GetName()
        {
            return  "Default assembly resolver";
        }

        public Assembly Resolve(AssemblyName name)
        {
            try
            {

                // Satellite lookups such as "Foo.resources" match case-insensitively and are
                // declined before any copy or log happens.
                if (name.Name.EndsWith(".resources", StringComparison.InvariantCultureIgnoreCase))
                {
                    return null;
                }
                Logger.Info("AppDomain trying to resolve assembly:"+name.FullName);
                var assemblyPath = GoujianwuAddinRuntime.CurrentRuntime.CopyFileToRuntimeFolder(name.Name+ ".dll", false);

                // The path returned by the copy is checked before loading, and a missing file
                // returns null.
                if (!File.Exists(assemblyPath))
                {
                    Logger.Error("Assembly not exist:" + assemblyPath);
                    return null;
                }

                Logger.Info("Assembly at:" + assemblyPath);
                return Assembly.LoadFrom(assemblyPath);
            }
            catch(Exception e)
            {
                // Failures are logged only at debug level and reported as null.
                Logger.Debug(e.ToString());

                return null;
            }
        }
    }
}
