using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using Braletor.Goujianwu.Revit.Addin;
using Braletor.Goujianwu.Revit.Addin.Extensions;
using Braletor.Goujianwu.Revit.AddIn;
using Braletor.Goujianwu.Revit.AddIn.Windows;
using Microsoft.CSharp;
using Xunit;

namespace AddIn.Tests
{
    /// <summary>What the test plugins did, in order.</summary>
    public static class Recorder
    {
        public static readonly List<string> Events = new List<string>();
    }

    /// <summary>
    /// Lays out the add-in folder the tests' output is (the add-in assembly sits there): Plugins/Rules/ with one
    /// small compiled plugin a manifest, a broken manifest, and (for Revit 2021 only) a plugin whose constructor
    /// throws. The install values go to a registry of the tests' own (Mono's MONO_REGISTRY_PATH), so the runtime
    /// folder is %TEMP%/Braletor/GJW/addin-tests/Plugin.
    /// </summary>
    public class PluginsFixture : IDisposable
    {
        private readonly string _registry = Path.Combine(Path.GetTempPath(), "addin-tests-registry");
        private readonly string _plugins = Path.Combine(Path.GetDirectoryName(typeof(Entry).Assembly.Location), "Plugins", "Rules");

        public PluginsFixture()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", _registry);
            RegistryManager.Manager.CurrentVersion = "addin-tests";
            Directory.CreateDirectory(_plugins);
            Plugin("First", "\"Priority\": 1");
            Plugin("Last", "\"Priority\": 9");
            Plugin("Middle", "\"Priority\": 5, \"Version\": \"2018,2019\"");
            Plugin("Disabled", "\"Priority\": 0, \"Enabled\": false");
            Plugin("Revit2016", "\"Priority\": 0, \"Version\": \"2016,2017\"");
            Plugin("Throwing", "\"Priority\": 3, \"Version\": \"2021\"", "public Plugin() { throw new System.InvalidOperationException(\"broken plugin\"); }");
            File.WriteAllText(Path.Combine(_plugins, "Broken.gp"), "{ \"Name\": \"Broken\", \"Assembly\": ");
            // What Entry does at start-up: the plugins are loaded from the runtime folder's copy.
            new DirectoryInfo(_plugins).Copy(Path.Combine(GoujianwuAddInRuntime.CurrentRuntime.RuntimeFolder, "Plugins", "Rules"));
        }

        private void Plugin(string name, string manifest, string constructor = "")
        {
            var source = "namespace " + name + " { public class Plugin : Braletor.Goujianwu.Revit.AddIn.Plugins.IGoujianwuPlugin { " + constructor
                         + " public bool Initialize(Braletor.Goujianwu.Tools.IoC.Interfaces.IContainer c) { return true; }"
                         + " public bool Begin(Braletor.Goujianwu.Tools.IoC.Interfaces.IContainer c) { AddIn.Tests.Recorder.Events.Add(\"" + name + ".Begin\"); return true; }"
                         + " public bool End(Braletor.Goujianwu.Tools.IoC.Interfaces.IContainer c) { AddIn.Tests.Recorder.Events.Add(\"" + name + ".End\"); return true; } } }";
            var parameters = new CompilerParameters(new[]
            {
                typeof(Entry).Assembly.Location, typeof(Braletor.Goujianwu.Tools.IoC.Interfaces.IContainer).Assembly.Location,
                typeof(Recorder).Assembly.Location
            }, Path.Combine(_plugins, "Plugin." + name + ".dll"));
            var results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
            if (results.Errors.HasErrors) throw new InvalidOperationException(results.Errors[0].ToString());
            File.WriteAllText(Path.Combine(_plugins, name + ".gp"),
                "{ \"Name\": \"" + name + "\", \"Assembly\": \"Plugin." + name + ".dll\", " + manifest + " }");
        }

        public void Dispose()
        {
            Directory.Delete(_plugins, true);
            Directory.Delete(Path.Combine(Path.GetTempPath(), "Braletor", "GJW", "addin-tests"), true);
            Directory.Delete(_registry, true);
        }
    }

    [CollectionDefinition("AddIn")]
    public class AddInCollection : ICollectionFixture<PluginsFixture>
    {
    }
}
