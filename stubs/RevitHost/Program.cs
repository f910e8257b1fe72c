// Stand-in for the Revit host (not Revit): plays the part Revit.exe plays for an add-in. It reads the .addin manifest,
// loads each <AddIn Type="Application">'s assembly, creates its FullClassName as an IExternalApplication with the
// Revit stand-in's UIControlledApplication, calls OnStartup, raises ApplicationInitialized as Revit does once every
// add-in has started, prints the ribbon recorded, then plays the user's actions read from the input (open a document,
// load a family, click a ribbon item), and, at an empty line (Revit closed), calls OnShutdown.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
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

            PrintRibbon();

            // What the user does in Revit, one action a line, until an empty line (Revit closed).
            Console.WriteLine("[RevitHost] Running; actions: open <file.rvt|rfa>, load <file.rfa>, click <ribbon item id> [text], ribbon, wait <ms>; an empty line closes.");
            string line;
            while (!string.IsNullOrWhiteSpace(line = Console.ReadLine()))
            {
                var words = line.Trim().Split(new[] { ' ' }, 3);
                try
                {
                    switch (words[0])
                    {
                        case "open":
                            var document = new UIApplication(application).OpenAndActivateDocument(Path.GetFullPath(words[1])).Document;
                            Console.WriteLine("[RevitHost] open: active document " + document.Title);
                            break;
                        case "load":
                            Load(application, Path.GetFullPath(words[1]));
                            break;
                        case "click":
                            Click(words[1], words.Length > 2 ? words[2] : null);
                            break;
                        case "ribbon":
                            PrintRibbon();
                            break;
                        case "wait":
                            System.Threading.Thread.Sleep(int.Parse(words[1]));
                            break;
                        default:
                            Console.WriteLine("[RevitHost] unknown action: " + line);
                            break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("[RevitHost] " + words[0] + " failed: " + e.Message);
                }
            }
            foreach (var externalApplication in externalApplications)
                Console.WriteLine("[RevitHost] " + externalApplication.GetType().FullName + ".OnShutdown: " + externalApplication.OnShutdown(uiApplication));
            return 0;
        }

        private static void PrintRibbon()
        {
            Console.WriteLine("[RevitHost] Ribbon:");
            foreach (var tab in ComponentManager.Ribbon.Tabs)
            {
                Console.WriteLine("  tab " + tab.Title);
                foreach (var panel in tab.Panels)
                {
                    Console.WriteLine("    panel " + panel.Source.Title);
                    foreach (var item in panel.Source.Items)
                    {
                        Console.WriteLine("      " + item.GetType().Name + " " + item.Id + " \"" + item.Text + "\"");
                        if (item is RibbonGallery gallery)
                            foreach (var galleryItem in gallery.Items)
                                Console.WriteLine("        " + galleryItem.GetType().Name + " " + galleryItem.Id + " \"" + galleryItem.Text + "\"");
                    }
                }
            }
        }

        /// <summary>Revit's Insert > Load Family on the active document: the family of the file, in a transaction of its own.</summary>
        private static void Load(Application application, string file)
        {
            var document = new UIApplication(application).ActiveUIDocument?.Document ?? throw new InvalidOperationException("no active document");
            using (var transaction = new Transaction(document, "Load Family"))
            {
                transaction.Start();
                document.LoadFamily(file, out var family);
                transaction.Commit();
                Console.WriteLine("[RevitHost] load: family " + family?.Name + " in " + document.Title);
            }
        }

        /// <summary>
        /// A click on a ribbon item (for a text box: typing the text and pressing Enter) executes its command with the
        /// item's command parameter, or the item itself when it has none; a command that cannot execute leaves the item
        /// greyed out, so nothing runs.
        /// </summary>
        private static void Click(string id, string text)
        {
            var item = ComponentManager.Ribbon.Tabs.SelectMany(tab => tab.Panels).SelectMany(panel => panel.Source.Items)
                .SelectMany(i => i is RibbonGallery gallery ? new[] { i }.Concat(gallery.Items) : new[] { i })
                .OfType<RibbonCommandItem>()
                .FirstOrDefault(i => i.Id == id) ?? throw new InvalidOperationException("no ribbon item " + id);
            if (item is RibbonTextBox textBox) textBox.TextValue = text;
            var parameter = item.CommandParameter ?? item;
            if (item.CommandHandler == null || !item.CommandHandler.CanExecute(parameter))
            {
                Console.WriteLine("[RevitHost] click " + id + ": the command cannot execute (the item is disabled)");
                return;
            }
            Console.WriteLine("[RevitHost] click " + id + ": executing " + item.CommandHandler.GetType().FullName);
            item.CommandHandler.Execute(parameter);
        }
    }
}
