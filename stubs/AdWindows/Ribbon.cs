// Stand-in for the Revit API (AdWindows, Autodesk.Windows): the ribbon's tabs, panels and items kept in lists, and its dispatcher.
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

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

        /// <summary>There is no UI thread: work handed to the dispatcher runs at once on the calling thread.</summary>
        public RibbonDispatcher Dispatcher { get; } = new RibbonDispatcher();
        public ObservableCollection<RibbonTab> Tabs { get; } = new ObservableCollection<RibbonTab>();
    }

    /// <summary>
    /// Stands for the WPF dispatcher of Revit's UI thread (System.Windows.Threading.Dispatcher in Revit): a class of its
    /// own, since Mono's WindowsBase lacks the Invoke(Action) and Invoke(Func) overloads the project calls. There is no
    /// UI thread, so every thread has access and work runs at once on the calling thread.
    /// </summary>
    public class RibbonDispatcher
    {
        internal RibbonDispatcher()
        {
        }

        public bool CheckAccess() => true;

        public void Invoke(Action callback) => callback();

        public TResult Invoke<TResult>(Func<TResult> callback) => callback();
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
        public string Description { get; set; }
        public object ToolTip { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
    }

    public class RibbonToolTip
    {
        public string Title { get; set; }
        public object Content { get; set; }
        public object ExpandedContent { get; set; }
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
