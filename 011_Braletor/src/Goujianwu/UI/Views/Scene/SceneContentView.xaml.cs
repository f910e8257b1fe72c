/*
 * Asks its data context to refresh each time this control becomes visible.
 */
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Views.Scene
{
    public partial class SceneContentView : UserControl
    {
        static SceneContentView()
        {
            // Default visibility is Hidden for this type, so the first switch to Visible counts as
            // a change and triggers a refresh.
            VisibilityProperty.OverrideMetadata(typeof(SceneContentView),
                new FrameworkPropertyMetadata(Visibility.Hidden, new PropertyChangedCallback((o, e) =>
                {
                    var view = o as SceneContentView;
                    if (view != null && (Visibility)e.NewValue == Visibility.Visible)
                    {
                        // Data contexts that do not implement IRefreshable are skipped without
                        // error.
                        var refreshable = view.DataContext as IRefreshable;
                        if (refreshable != null)
                        {
                            refreshable.Refresh();
                        }
                    }
                })));
        }

        public SceneContentView()
        {
            InitializeComponent();
        }
    }
}
