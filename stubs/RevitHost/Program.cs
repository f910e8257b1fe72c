// Stand-in for the Revit host (not Revit): plays the part Revit.exe plays for an add-in. It reads the .addin manifest,
// loads each <AddIn Type="Application">'s assembly, creates its FullClassName as an IExternalApplication with the
// Revit stand-in's UIControlledApplication, calls OnStartup, raises ApplicationInitialized as Revit does once every
// add-in has started, prints the ribbon recorded, and, when Enter is pressed (Revit closed), calls OnShutdown.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Autodesk.Windows;

namespace RevitHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: RevitHost.exe <file.addin> [revit version, default 2018]");
                return 2;
            }
            var addinFile = Path.GetFullPath(args[0]);
            var application = new Application(args.Length > 1 ? args[1] : "2018");
            var uiApplication = new UIControlledApplication(application);
            ExternalEvent.CurrentApplication = new UIApplication(application);
            Console.WriteLine("[RevitHost] " + application.VersionName + ", add-in manifest " + addinFile);

            // As in Revit, a relative Assembly path is taken from the folder of the .addin file.
            var externalApplications = XDocument.Load(addinFile).Root.Elements("AddIn")
                .Where(addIn => (string) addIn.Attribute("Type") == "Application")
                .Select(addIn => (IExternalApplication) Assembly
                    .LoadFrom(Path.Combine(Path.GetDirectoryName(addinFile), addIn.Element("Assembly").Value.Trim()))
                    .CreateInstance(addIn.Element("FullClassName").Value.Trim(), false))
                .ToList();

            foreach (var externalApplication in externalApplications)
                Console.WriteLine("[RevitHost] " + externalApplication.GetType().FullName + ".OnStartup: " + externalApplication.OnStartup(uiApplication));
            application.RaiseApplicationInitialized();

            Console.WriteLine("[RevitHost] Ribbon:");
            foreach (var tab in ComponentManager.Ribbon.Tabs)
            {
                Console.WriteLine("  tab " + tab.Title);
                foreach (var panel in tab.Panels)
                {
                    Console.WriteLine("    panel " + panel.Source.Title);
                    foreach (var item in panel.Source.Items)
                        Console.WriteLine("      " + item.GetType().Name + " " + item.Id + " \"" + item.Text + "\"");
                }
            }

            Console.WriteLine("[RevitHost] Running; press Enter to close.");
            Console.ReadLine();
            foreach (var externalApplication in externalApplications)
                Console.WriteLine("[RevitHost] " + externalApplication.GetType().FullName + ".OnShutdown: " + externalApplication.OnShutdown(uiApplication));
            return 0;
        }
    }
}
