// Stand-in for the Revit API UI: the application an add-in gets at start-up, with its ribbon tabs, panels and buttons recorded in lists.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Events;
using Autodesk.Windows;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// The host creates it over its Application (Revit's has no public constructor). Tabs and panels made here also
    /// appear in <see cref="ComponentManager.Ribbon"/>, as in Revit.
    /// </summary>
    public class UIControlledApplication
    {
        private const string AddInsTab = "Add-Ins";
        private readonly Application application;

        public UIControlledApplication(Application application)
        {
            this.application = application;
        }

        public ControlledApplication ControlledApplication => new ControlledApplication(application);

        public event EventHandler<ViewActivatedEventArgs> ViewActivated
        {
            add => UISession.Of(application).ViewActivated += value;
            remove => UISession.Of(application).ViewActivated -= value;
        }

        public event EventHandler<IdlingEventArgs> Idling
        {
            add => UISession.Of(application).Idling += value;
            remove => UISession.Of(application).Idling -= value;
        }

        public void CreateRibbonTab(string tabName)
        {
            if (FindTab(tabName) != null) throw new ArgumentException("A tab named " + tabName + " already exists.", nameof(tabName));
            ComponentManager.Ribbon.Tabs.Add(new RibbonTab { Id = tabName, Name = tabName, Title = tabName });
        }

        public RibbonPanel CreateRibbonPanel(string panelName)
        {
            if (FindTab(AddInsTab) == null) CreateRibbonTab(AddInsTab);
            return CreateRibbonPanel(AddInsTab, panelName);
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            var tab = FindTab(tabName) ?? throw new ArgumentException("There is no tab named " + tabName + ".", nameof(tabName));
            if (GetRibbonPanels(tabName).Any(p => p.Name == panelName))
            {
                throw new ArgumentException("A panel named " + panelName + " already exists.", nameof(panelName));
            }
            var source = new Windows.RibbonPanel { Source = new RibbonPanelSource { Id = panelName, Name = panelName, Title = panelName } };
            tab.Panels.Add(source);
            var panel = new RibbonPanel(panelName, source);
            UISession.Of(application).Panels.Add(Tuple.Create(tabName, panel));
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels(string tabName) =>
            UISession.Of(application).Panels.Where(p => p.Item1 == tabName).Select(p => p.Item2).ToList();

        private static RibbonTab FindTab(string tabName) => ComponentManager.Ribbon.Tabs.FirstOrDefault(t => t.Id == tabName);
    }

    public class RibbonPanel
    {
        private readonly Windows.RibbonPanel source;
        private readonly List<RibbonItem> items = new List<RibbonItem>();

        internal RibbonPanel(string name, Windows.RibbonPanel source)
        {
            Name = name;
            this.source = source;
        }

        public string Name { get; }

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            // Only PushButtonData is accepted here: any other RibbonItemData fails this cast with
            // an InvalidCastException, whereas Revit's AddItem also takes pulldown, split, text
            // box and other item data.
            var data = (PushButtonData)itemData;
            var button = new PushButton(data);
            items.Add(button);
            // The Windows ribbon gets only the id, name and text, with no command handler, so a
            // click on this button runs nothing in this stub, whereas Revit runs the external
            // command named by ClassName from AssemblyName.
            source.Source.Items.Add(new RibbonButton { Id = data.Name, Name = data.Name, Text = data.Text });
            return button;
        }

        public IList<RibbonItem> GetItems() => items.ToList();
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name, string text)
        {
            Name = name;
            Text = text;
        }

        public string Name { get; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
    }

    public class PushButtonData : RibbonItemData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
    }

    public abstract class RibbonItem
    {
        protected RibbonItem(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public bool Enabled { get; set; } = true;
    }

    public class PushButton : RibbonItem
    {
        internal PushButton(PushButtonData data) : base(data.Name)
        {
            ItemText = data.Text;
            ToolTip = data.ToolTip;
            AssemblyName = data.AssemblyName;
            ClassName = data.ClassName;
        }

        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public string AssemblyName { get; }
        public string ClassName { get; }
    }
}
