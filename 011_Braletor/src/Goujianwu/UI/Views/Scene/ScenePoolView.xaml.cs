/*
 * Scene pool view that asks its data context to refresh each time it is made visible again.
 */
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Views.Scene
{
    public partial class ScenePoolView : UserControl, IView
    {
        static ScenePoolView()
        {
            // Default visibility stays Visible here, so no refresh fires at creation; the callback
            // runs only when the view returns to Visible after being hidden or collapsed.
            VisibilityProperty.OverrideMetadata(typeof(ScenePoolView),
                new FrameworkPropertyMetadata(Visibility.Visible, new PropertyChangedCallback((o, e) =>
                {
                    var view = o as ScenePoolView;
                    if (view != null && (Visibility)e.NewValue == Visibility.Visible)
                    {
                        var refreshable = view.DataContext as IRefreshable;
                        if (refreshable != null)
                        {
                            refreshable.Refresh();
                        }
                    }
                })));
        }

        public ScenePoolView()
        {
            InitializeComponent();
        }
    }
}
