/*
 * Pushes Keyword changes into the view model as a ribbon-triggered search that runs again. It also
 * refreshes a refreshable DataContext whenever visibility switches back to Visible. The logic
 * matches the content view's and is kept as a separate copy.
 */
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.Interfaces;

using System.Windows;
using System.Windows.Controls;

using Visibility = System.Windows.Visibility;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// PublicView.xaml 的交互逻辑
    /// </summary>
    public partial class PublicView : UserControl, IView
    {
        public Keyword Keyword
        {
            get { return (Keyword)GetValue(KeywordProperty); }
            set { SetValue(KeywordProperty, value); }
        }

        public static readonly DependencyProperty KeywordProperty = DependencyProperty.Register("Keyword", typeof(Keyword), typeof(PublicView), new FrameworkPropertyMetadata(null, (o, e) =>
        {
            // Changes where both sides read as blank text, such as null to a whitespace keyword,
            // trigger no search.
            if (string.IsNullOrWhiteSpace(e.OldValue?.ToString()) && string.IsNullOrWhiteSpace(e.NewValue?.ToString()))
            {
                return;
            }
            o.MvvmDeconstruct(null, viewModel =>
            {
                // The flag and the text are set before ReSearch, so the search sees both.
                viewModel.SetProperty("SearchFromRibbon", true);
                // A null NewValue yields a null keyword value, not an exception.
                viewModel.SetProperty("InputtingKeyword", ((Keyword)e.NewValue)?.Value);
                ((dynamic)viewModel).ReSearch();
            });
        }));
        public PublicView()
        {
            this.InitializeComponent();
        }
        static PublicView()
        {
            VisibilityProperty.OverrideMetadata(typeof(PublicView), new System.Windows.FrameworkPropertyMetadata(Visibility.Visible, (o, e) =>
            {
                // Showing a view that was collapsed or hidden triggers a refresh. Hiding a view
                // does not.
                if (o is PublicView x && (Visibility)e.NewValue == Visibility.Visible)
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
