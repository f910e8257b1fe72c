// Stand-in for the Revit API (AdWindows, Autodesk.Windows): the ribbon's tabs, panels and items kept in lists, and its dispatcher.
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Threading;

namespace Autodesk.Windows
{
    public static class ComponentManager
    {
        public static RibbonControl Ribbon { get; } = new RibbonControl();

        /// <summary>Raised when the user executes a ribbon item; there is no user, so the stand-in never raises it.</summary>
        public static event EventHandler<RibbonItemExecutedEventArgs> ItemExecuted;
    }

    public class RibbonItemExecutedEventArgs : EventArgs
    {
        internal RibbonItemExecutedEventArgs(RibbonItem item)
        {
            Item = item;
        }

        public RibbonItem Item { get; }
    }

    public class RibbonControl
    {
        internal RibbonControl()
        {
        }

        /// <summary>There is no UI thread: the dispatcher is the calling thread's own, so work handed to it runs at once on that thread.</summary>
        public Dispatcher Dispatcher => Dispatcher.CurrentDispatcher;
        public ObservableCollection<RibbonTab> Tabs { get; } = new ObservableCollection<RibbonTab>();
    }

    public class RibbonTab
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public ObservableCollection<RibbonPanel> Panels { get; } = new ObservableCollection<RibbonPanel>();
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
    }

    public class RibbonPanelSource
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public ObservableCollection<RibbonItem> Items { get; } = new ObservableCollection<RibbonItem>();
    }

    public class RibbonItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
    }

    public class RibbonCommandItem : RibbonItem
    {
        public ICommand CommandHandler { get; set; }
        public object CommandParameter { get; set; }
    }

    public class RibbonButton : RibbonCommandItem
    {
    }

    public class RibbonTextBox : RibbonCommandItem
    {
        public string TextValue { get; set; }
    }

    public class RibbonGallery : RibbonCommandItem
    {
        public ObservableCollection<RibbonItem> Items { get; } = new ObservableCollection<RibbonItem>();
    }
}
