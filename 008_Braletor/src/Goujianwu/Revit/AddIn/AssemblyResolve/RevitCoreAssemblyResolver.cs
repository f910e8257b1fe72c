/*
 * Looks for a missing assembly as a DLL under the runtime folder's bin directory, in a subfolder
 * named for the running Revit version, and falls back to older version folders. The Revit
 * Application is fetched from the container on first use, so it must be registered before any
 * resolve reaches this resolver.
 */
using System;
using System.IO;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Braletor.Goujianwu.Revit.AddIn;
using Braletor.Goujianwu.Revit.AddIn.AssemblyResolve;
using Braletor.Goujianwu.Tools.IoC.Extensions;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Revit.Addin.AssemblyResolve
{
    internal class RevitCoreAssemblyResolver : LogObject, IAssemblyResolver
    {
        private Application _app;

        private Application App
        {
            get { return _app ?? (_app = Container.GetService<Application>()); }
        }

        public string GetName()
        {
            return "Revit Core Assembly Resolver";
        }

        public int GetPriority()
        {
            return 1;
        }

        public Assembly Resolve(AssemblyName assemblyName)
        {
            try
            {
                var assemblyPath = GetCompatibleAssemblyPath(assemblyName);
                // A null path from the lookup also fails File.Exists, so when nothing matches this
                // returns null instead of throwing.
                return !File.Exists(assemblyPath) ? null : Assembly.LoadFrom(assemblyPath);
            }
            catch (Exception e)
            {
                Error(e);
                return null;
            }
        }

        private string GetCompatibleAssemblyPath(AssemblyName assemblyName)
        {
            var filePath = Path.Combine(GoujianwuAddInRuntime.CurrentRuntime.RuntimeFolder, "bin", App.VersionNumber,
                assemblyName.Name + ".dll");
            if (File.Exists(filePath))
            {
                return filePath;
            }
            // For version "2019" the loop tries bin\2018, 2017, 2016 and 2015 in turn. A version
            // of 2015 or lower, or one that is not an integer, gets only its own folder.
            int num;
            if (!int.TryParse(App.VersionNumber, out num))
                return null;
            while (num > 2015)
            {
                num--;
                filePath = Path.Combine(GoujianwuAddInRuntime.CurrentRuntime.RuntimeFolder, "bin", num.ToString(),
                    assemblyName.Name + ".dll");
                if (File.Exists(filePath))
                    return filePath;
            }
            return null;
        }
    }
}
