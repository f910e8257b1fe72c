/*
 * Exposes a Keyword dependency property whose changes are forwarded to the view model as a ribbon
 * search that runs again. A class-wide Visibility override refreshes any refreshable DataContext
 * each time the view becomes visible again. The two paths are independent.
 */
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.Interfaces;

using System.Windows;
using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// PublicContentView.xaml 的交互逻辑
    /// </summary>
    public partial class PublicContentView : UserControl, IView
    {
        public Keyword Keyword
        {
            get { return (Keyword)GetValue(KeywordProperty); }
            set { SetValue(KeywordProperty, value); }
        }

        public static readonly DependencyProperty KeywordProperty = DependencyProperty.Register("Keyword", typeof(Keyword), typeof(PublicContentView), new FrameworkPropertyMetadata(null, (o, e) =>
        {
            // Returns early only when both old and new values give null, empty or whitespace text,
            // for example when null is replaced by a Keyword whose ToString is blank.
            if (string.IsNullOrWhiteSpace(e.OldValue?.ToString()) && string.IsNullOrWhiteSpace(e.NewValue?.ToString()))
            {
                return;
            }
            o.MvvmDeconstruct(null, viewModel =>
            {
                viewModel.SetProperty("SearchFromRibbon", true);
                // Clearing the property passes null here, and ReSearch still runs.
                viewModel.SetProperty("InputtingKeyword", ((Keyword)e.NewValue)?.Value);
                ((dynamic)viewModel).ReSearch();
            });
        }));
        public PublicContentView()
        {
            this.InitializeComponent();
        }

        static PublicContentView()
        {
            VisibilityProperty.OverrideMetadata(typeof(PublicContentView), new System.Windows.FrameworkPropertyMetadata(System.Windows.Visibility.Visible, (o, e) =>
            {
                // This runs only on an actual change, so a view that was never hidden is not
                // refreshed here.
                if (o is PublicContentView x && (Visibility)e.NewValue == Visibility.Visible)
                {
                    if (x.DataContext is IRefreshable refreshable)
                    {
                        refreshable.Refresh();
                    }
                }
            }));
        }
    }
}
