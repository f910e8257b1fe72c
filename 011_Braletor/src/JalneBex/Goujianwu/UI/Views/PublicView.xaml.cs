/*
 * Wires a view's Keyword dependency property and its visibility to late-bound calls on its data
 * context: setting Keyword triggers Search, and becoming visible triggers Refresh.
 */
using System.Windows;
using System.Windows.Controls;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;
using Braletor.JalneBex.Goujianwu.UI.Mixins;

namespace Braletor.JalneBex.Goujianwu.UI.Views
{
    public partial class PublicView : UserControl, IView
    {
        public static readonly DependencyProperty KeywordProperty = DependencyProperty.Register("Keyword", typeof(string), typeof(PublicView), new PropertyMetadata(string.Empty, (o, e) =>
        {
            // Search receives the data context's own Keyword rather than e.NewValue, and both
            // members are resolved at runtime through dynamic.
            o.MvvmDeconstruct(null, view => ((dynamic)view.DataContext).Search(((dynamic)view.DataContext).Keyword));
        }));

        static PublicView()
        {
            VisibilityProperty.OverrideMetadata(typeof(PublicView), new FrameworkPropertyMetadata(Visibility.Visible, (o, e) =>
            {
                // Only a change to Visible refreshes; Hidden and Collapsed do nothing.
                if ((Visibility)e.NewValue == Visibility.Visible)
                {
                    ((dynamic)o).DataContext.Refresh();
                }
            }));
        }

        public PublicView()
        {
            InitializeComponent();
        }

        public string Keyword
        {
            get { return (string)GetValue(KeywordProperty); }
            set { SetValue(KeywordProperty, value); }
        }
    }
}
