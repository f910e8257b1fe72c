/*
 * Code-behind for a panel that collapses itself when the user clicks elsewhere in its window. It
 * exposes two bindable commands and copies visibility changes into the data context's Show flag.
 * Loaded and Unloaded attach and detach a MouseUp handler on the host window. That handler turns a
 * click outside the view's bounds into CollapseCommand, unless the window's mouse-service flag
 * asks to ignore a click after a modal popup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;
using Braletor.JalneBex.Goujianwu.UI.UIServices;

namespace Braletor.JalneBex.Goujianwu.UI.Views
{
    public partial class UploadView : UserControl, IView
    {
        public static readonly DependencyProperty CollapseCommandProperty = DependencyProperty.Register("CollapseCommand", typeof(ICommand), typeof(UploadView));
        public static readonly DependencyProperty GoCheckUploadsCommandProperty = DependencyProperty.Register("GoCheckUploadsCommand", typeof(ICommand), typeof(UploadView));

        static UploadView()
        {
            VisibilityProperty.OverrideMetadata(typeof(UploadView), new FrameworkPropertyMetadata(Visibility.Visible, (o, e) =>
            {
                var view = o as IView;
                if (view != null)
                {
                    // Show is true only for Visible; Hidden and Collapsed both give false.
                    view.DataContext.Show = (Visibility)e.NewValue == Visibility.Visible;
                }
            }));
        }

        public UploadView()
        {
            // Subscribed before InitializeComponent; the window is only reachable once loaded, and
            // each Loaded adds the MouseUp handler that the following Unloaded removes.
            Loaded += UploadView_Loaded;
            Unloaded += UploadView_Unloaded;

            InitializeComponent();
        }

        public ICommand CollapseCommand
        {
            get { return (ICommand)GetValue(CollapseCommandProperty); }
            set { SetValue(CollapseCommandProperty, value); }
        }

        public ICommand GoCheckUploadsCommand
        {
            get { return (ICommand)GetValue(GoCheckUploadsCommandProperty); }
            set { SetValue(GoCheckUploadsCommandProperty, value); }
        }

        private Window _hostWindow;

        private void UploadView_Loaded(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window != null)
            {
                // Detaching from any previous host first means a repeated Loaded event never
                // leaves two subscriptions, even if the view has moved to another window.
                if (_hostWindow != null)
                {
                    _hostWindow.MouseUp -= Window_MouseUp;
                }
                _hostWindow = window;
                window.MouseUp += Window_MouseUp;
            }
        }

        private void UploadView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_hostWindow != null)
            {
                _hostWindow.MouseUp -= Window_MouseUp;
                _hostWindow = null;
            }
        }

        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var window = sender as Window;

            if (window != null && !MouseService.GetIgnoreMouseClickWhenModalWindowPopup(window))
            {
                // The position is relative to this view, so outside means negative or beyond
                // ActualWidth or ActualHeight; for example, with a 200x100 view a click at (250,
                // 40) has X > 200 and counts as outside.
                var point = e.GetPosition(this);
                if (point.X < 0 || point.Y < 0 || point.X > ActualWidth || point.Y > ActualHeight)
                {
                    if (((dynamic)DataContext).Show && CollapseCommand?.CanExecute(null) ?? false)
                    {
                        CollapseCommand?.Execute(null);
                    }
                }
            }
            else
            {
                // A click that arrives while the ignore flag is set is swallowed and the flag is
                // cleared, so only a later outside click can collapse the panel.
                MouseService.SetIgnoreMouseClickWhenModalWindowPopup(window, false);
            }
        }
    }
}
