/*
 * Code-behind for a view whose data context is supplied from outside and is refreshed whenever the
 * view turns visible. The explicit IView members forward the control's DataContext, Dispatcher and
 * lifecycle events to callers that use the interface.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// Interaction logic for LocalContentView.xaml
    /// </summary>
    public partial class LocalContentView : UserControl, IView
    {
        public LocalContentView()
        {
            InitializeComponent();
        }

        static LocalContentView()
        {
            // The callback reacts only when the new value is Visible, so hiding the view never
            // triggers a refresh; a data context that is not IRefreshable is skipped.
            VisibilityProperty.OverrideMetadata(typeof(LocalContentView),
                new FrameworkPropertyMetadata(Visibility.Visible, (o, e) =>
                {
                    if ((o is LocalContentView view) && (Visibility)e.NewValue == Visibility.Visible)
                    {
                        if (view.DataContext is IRefreshable refreshable)
                        {
                            refreshable.Refresh();
                        }
                    }
                }));
        }

        /// <summary>
        /// Each explicit member maps onto the inherited one, so setting DataContext through IView
        /// replaces the control's own data context.
        /// </summary>
        object IView.DataContext { get => DataContext; set => DataContext = value; }
        System.Windows.Threading.Dispatcher IView.Dispatcher => Dispatcher;
        event EventHandler IView.Initialized { add { Initialized += value; } remove { Initialized -= value; } }
        event RoutedEventHandler IView.Loaded { add { Loaded += value; } remove { Loaded -= value; } }
        event RoutedEventHandler IView.Unloaded { add { Unloaded += value; } remove { Unloaded -= value; } }
    }
}
