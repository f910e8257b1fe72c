/*
 * Hosts the upload panel, links its bindable properties and visibility to the view model, and
 * collapses it when the user clicks outside it. The static constructor registers three dependency
 * properties. A new ItemUploadedCallback is copied into an UploadViewModel DataContext, and each
 * Visibility change writes Show on the DataContext through dynamic binding. On Loaded the control
 * listens to its window's MouseUp, and a release outside its bounds runs CollapseCommand while
 * Show is true. When the window is flagged to ignore a click after a modal popup, that click is
 * skipped and the flag is cleared.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Services;
using Braletor.Goujianwu.UI.ViewModels;
using Microsoft.CSharp.RuntimeBinder;

namespace Braletor.Goujianwu.UI.Views
{
    public partial class UploadView : UserControl, IView
    {
        public static readonly DependencyProperty CollapseCommandProperty;
        public static readonly DependencyProperty GoCheckUploadsCommandProperty;
        public static readonly DependencyProperty ItemUploadedCallbackProperty;

        public ICommand CollapseCommand
        {
            get
            {
                return (ICommand)GetValue(UploadView.CollapseCommandProperty);
            }
            set
            {
                SetValue(UploadView.CollapseCommandProperty, value);
            }
        }
        public ICommand GoCheckUploadsCommand
        {
            get
            {
                return (ICommand)GetValue(UploadView.GoCheckUploadsCommandProperty);
            }
            set
            {
                SetValue(UploadView.GoCheckUploadsCommandProperty, value);
            }
        }
        public Action ItemUploadedCallback
        {
            get
            {
                return (Action)GetValue(UploadView.ItemUploadedCallbackProperty);
            }
            set
            {
                SetValue(UploadView.ItemUploadedCallbackProperty, value);
            }
        }

        static UploadView()
        {
            UploadView.CollapseCommandProperty = DependencyProperty.Register("CollapseCommand", typeof(ICommand), typeof(UploadView));
            UploadView.GoCheckUploadsCommandProperty = DependencyProperty.Register("GoCheckUploadsCommand", typeof(ICommand), typeof(UploadView));
            // The value is passed on only if the DataContext is already an UploadViewModel when it
            // changes; a value set earlier is not passed on by this handler.
            UploadView.ItemUploadedCallbackProperty = DependencyProperty.Register("ItemUploadedCallback", typeof(Action), typeof(UploadView), new PropertyMetadata(null, delegate (DependencyObject o, DependencyPropertyChangedEventArgs e)
            {
                UploadView uploadView;
                if ((uploadView = (o as UploadView)) != null)
                {
                    UploadViewModel uploadViewModel;
                    if ((uploadViewModel = (uploadView.DataContext as UploadViewModel)) != null)
                    {
                        uploadViewModel.ItemUploadedCallback = (e.NewValue as Action);
                    }
                }
            }));
            // Show is set through dynamic binding, so the DataContext must expose a settable Show
            // that takes a bool, or the assignment fails at run time.
            UIElement.VisibilityProperty.OverrideMetadata(typeof(UploadView), new FrameworkPropertyMetadata(Visibility.Visible, delegate (DependencyObject o, DependencyPropertyChangedEventArgs e)
            {
                IView view;
                if ((view = (o as IView)) == null)
                {
                    return;
                }
                dynamic dataContext = view.DataContext;
                Visibility visibility = (Visibility)e.NewValue;
                dataContext.Show = (visibility == Visibility.Visible);
            }));
        }
        public UploadView()
        {
            // Loaded can fire more than once, for example after the control is re-parented, which
            // is why the handler unsubscribes before subscribing.
            base.Loaded += this.UploadView_Loaded;
            InitializeComponent();
        }
        private void UploadView_Loaded(object sender, RoutedEventArgs e)
        {
            Window window;
            if ((window = Window.GetWindow(this)) != null)
            {
                // A control loaded again into the same window subscribes only once.
                window.MouseUp -= this.Window_MouseUp;
                window.MouseUp += this.Window_MouseUp;
            }
        }
        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Window window;
            if ((window = (sender as Window)) != null && !MouseService.GetIgnoreMouseClickWhenModalWindowPopup(window))
            {
                // The position is relative to this control, so a release at X = -5, or at X =
                // ActualWidth + 1, counts as outside.
                Point position = e.GetPosition(this);
                if (position.X < 0.0 || position.Y < 0.0 || position.X > base.ActualWidth || position.Y > base.ActualHeight)
                {
                    // A null CollapseCommand makes the CanExecute result null, and the ?? turns
                    // that into false, so nothing runs.
                    if ((((dynamic)base.DataContext).Show && CollapseCommand?.CanExecute(null)) ?? false)
                    {
                        CollapseCommand?.Execute(null);
                    }
                }
                // Returning here leaves the ignore flag untouched, so it is cleared only on the
                // branch below.
                return;
            }
            // Skips this one release, the click that closed a modal, and resets the flag so the
            // next outside click can collapse the view.
            MouseService.SetIgnoreMouseClickWhenModalWindowPopup(window, false);
        }
    }
}
