/*
 * Starts the add-in inside Revit. Start puts the Revit application objects and an exception
 * handler into the container, adds the core resolver to the assembly loader, and then discovers
 * and starts plugins. Plugins are found through manifest files, loaded from a matching DLL in the
 * runtime folder, built by reflection, then initialized and begun. The plugins whose Begin
 * succeeds are kept so that End can call End on them later. Each stage catches and logs its own
 * failures, so one bad manifest or plugin leaves the rest running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Revit.AddIn;
using Braletor.Goujianwu.Revit.AddIn.Plugins;
using Braletor.Goujianwu.Revit.Addin.AssemblyResolve;
using Braletor.Goujianwu.Revit.Addin.Exceptions;
using Braletor.Goujianwu.Revit.Addin.Interfaces;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Goujianwu.Revit.UI.Extensions;
using Braletor.Goujianwu.Tools.Exceptions;
using Braletor.Goujianwu.Tools.IoC.Extensions;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Revit.Addin
{
    internal class Bootstrapper : LogObject, IBootstrapper
    {
        private DirectoryInfo _runtimeDirectory;

        private DirectoryInfo RuntimeDirectory
        {
            get
            {
                return _runtimeDirectory ??
                       (_runtimeDirectory = new DirectoryInfo(GoujianwuAddInRuntime.CurrentRuntime.RuntimeFolder));
            }
        }

        public void End(Application application)
        {
            try
            {
                // One try covers the whole loop, so a plugin whose End throws stops the call for
                // every plugin after it.
                Plugins.ForEach(plugin => plugin.End(Container));
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        public void Start(Application application)
        {
            // The Application must be registered first, because the core resolver and the manifest
            // version filter both fetch it from the container.
            Container.Singleton(application);
            Container.Singleton(new UIApplication(application));
            Container.Singleton<IExceptionHandler>(new ExceptionHandler());
            AssemblyLoader.Loader.RegisterResolver(new RevitCoreAssemblyResolver());
            Container.UseRevitUI();
            Container.UseRevitServices();
            RunPlugins();
        }

        /// <summary>
        /// Holds only the plugins whose Begin returned without throwing, in the order they began.
        /// </summary>
        private List<IGoujianwuPlugin> Plugins { get; } = new List<IGoujianwuPlugin>();

        private void RunPlugins()
        {
            // Manifests are taken in ascending Priority, and ToList fixes that list before any
            // assembly is loaded.
            SearchPlugins()
                .OrderBy(manifest => manifest.Priority)
                .ToList()
                .SelectMany(manifest =>
                {
                    try
                    {
                        // The DLL is matched by file name only, anywhere under the runtime folder,
                        // and the first hit is used; any directory part of the manifest path is
                        // ignored.
                        var assemblyPath =
                            RuntimeDirectory.EnumerateFiles(new FileInfo(manifest.Assembly).Name,
                                    SearchOption.AllDirectories)
                                .FirstOrDefault()?.FullName;
                        if (string.IsNullOrWhiteSpace(assemblyPath))
                            return new IGoujianwuPlugin[0];
                        // GetTypes throws on an assembly it cannot fully load, and the catch below
                        // turns that into no plugins from this manifest. The true argument lets a
                        // non-public parameterless constructor be used.
                        return Assembly.LoadFrom(assemblyPath)
                            .GetTypes()
                            .Where(type => !type.IsInterface && !type.IsAbstract)
                            // Runs when the list is enumerated, outside the try above: a type that can't be loaded
                            // is no plugin, and must not end the start.
                            .Where(type => { try { return typeof (IGoujianwuPlugin).IsAssignableFrom(type); } catch (TypeLoadException) { return false; } })
                            // Likewise a plugin whose constructor throws is left out, and the others still start.
                            .Select(type => { try { return Activator.CreateInstance(type, true); } catch (Exception e) { Error(e.ToString()); return null; } })
                            .OfType<IGoujianwuPlugin>();
                    }
                    catch (Exception e)
                    {
                        Error(e.ToString());
                        return new List<IGoujianwuPlugin>();
                    }
                })
                .Where(plugin =>
                {
                    try
                    {
                        return plugin.Initialize(Container);
                    }
                    catch (Exception e)
                    {
                        Error(e);
                        return false;
                    }
                })
                .ToList()
                .ForEach(plugin =>
                {
                    try
                    {
                        plugin.Begin(Container);
                        Info($"Plugin ran {plugin.GetType()}");
                        Plugins.Add(plugin);
                    }
                    catch (Exception e)
                    {
                        Error(e.ToString());
                    }
                });
        }

        private IEnumerable<GoujianwuPluginManifest> SearchPlugins()
        {
            try
            {
                // Manifests are read from the Plugins folder beside this assembly, not from the
                // runtime folder where the plugin DLLs are looked up.
                var directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (string.IsNullOrWhiteSpace(directory)) return new List<GoujianwuPluginManifest>();
                // ToList keeps the enumeration inside the try, so a missing Plugins folder or a
                // failed read is logged here and gives an empty list. A manifest with no Versions
                // runs on every Revit version.
                return new DirectoryInfo(Path.Combine(directory, @"Plugins"))
                    .EnumerateFiles("*.gp", SearchOption.AllDirectories)
                    .Select(GoujianwuPluginManifest.Parse)
                    .Where(manifest => manifest != null)
                    .Where(manifest => manifest.Enabled)
                    .Where(
                        manifest =>
                            manifest.Versions == null ||
                            manifest.Versions.Contains(Container.GetService<Application>().VersionNumber))
                    .ToList();
            }
            catch (Exception e)
            {
                Error(e.ToString());
                return new List<GoujianwuPluginManifest>();
            }
        }
    }
}
