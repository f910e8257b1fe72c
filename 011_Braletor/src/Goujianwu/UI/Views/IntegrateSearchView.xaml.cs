/*
 * Hosts the integrated search view, which creates its own view model and runs a search whenever
 * the Keyword dependency property changes. Each time the control becomes visible, it asks a
 * refreshable data context to refresh. The explicit IView members forward to the control's own
 * DataContext, Dispatcher and lifecycle events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.ViewModels;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// Interaction logic for IntegrateSearchView.xaml
    /// </summary>
    public partial class IntegrateSearchView : UserControl, IView
    {
        public IntegrateSearchView()
        {
            // The view model is assigned before InitializeComponent, so bindings created by the
            // XAML resolve against it from the start.
            DataContext = new IntegrateSearchViewModel();
            InitializeComponent();
        }

        /// <summary>
        ///     Identifies the <see cref="Keyword"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty KeywordProperty = DependencyProperty.Register(nameof(Keyword),
            typeof(Braletor.Goujianwu.UI.Entities.Keyword), typeof(IntegrateSearchView),
            new FrameworkPropertyMetadata(null,
                (o, e) =>
                {
                    // A change is ignored only when both the old and new keyword have a null or
                    // blank string form, for example null to a keyword whose text is whitespace;
                    // any change that involves non-blank text goes on to search.
                    if (string.IsNullOrWhiteSpace(e.OldValue?.ToString()) && string.IsNullOrWhiteSpace(e.NewValue?.ToString())) { return; }
                    o.MvvmDeconstruct(null, async vm =>
                        {
                            // Only an IntegrateSearchViewModel is handled; any other view model
                            // leaves the change without effect.
                            if (vm is IntegrateSearchViewModel rsvm)
                            {
                                // The flag is set before the keyword and the search, so the view
                                // model can tell this search came from the Keyword property rather
                                // than from typed input.
                                rsvm.SearchFromRibbon = true;
                                // NewValue may be null when a keyword is reset after a non-empty one;
                                // the input is cleared in that case.
                                rsvm.InputtingKeyword = ((Braletor.Goujianwu.UI.Entities.Keyword)e.NewValue)?.Value;
                                await rsvm.Search();
                            }
                        });
                }));

        /// <summary>
        /// Gets or sets the current <see cref="Keyword"/>.
        /// </summary>
        public Braletor.Goujianwu.UI.Entities.Keyword Keyword
        {
            get => (Braletor.Goujianwu.UI.Entities.Keyword)GetValue(KeywordProperty);
            set => SetValue(KeywordProperty, value);
        }

        static IntegrateSearchView()
        {
            // The override applies only to this type; the callback runs on each change to Visible,
            // such as Collapsed to Visible, and not for the default value.
            VisibilityProperty.OverrideMetadata(typeof(IntegrateSearchView),
                new FrameworkPropertyMetadata(Visibility.Visible, (o, e) =>
                {
                    if ((o is IntegrateSearchView view) && (Visibility)e.NewValue == Visibility.Visible)
                    {
                        if (view.DataContext is IRefreshable refreshable)
                        {
                            refreshable.Refresh();
                        }
                    }
                }));
        }

        /// <summary>
        /// Explicit implementations forward to the control's inherited members, so code that holds
        /// the view only as IView still reaches the real data context, dispatcher and events.
        /// </summary>
        object IView.DataContext { get => DataContext; set => DataContext = value; }
        System.Windows.Threading.Dispatcher IView.Dispatcher => Dispatcher;
        event EventHandler IView.Initialized { add { Initialized += value; } remove { Initialized -= value; } }
        event RoutedEventHandler IView.Loaded { add { Loaded += value; } remove { Loaded -= value; } }
        event RoutedEventHandler IView.Unloaded { add { Unloaded += value; } remove { Unloaded -= value; } }
    }
}
