/*
 * Hosts the shared-components upload panel as a user control that builds its own UploadViewModel
 * for the shared components space and makes it the DataContext. Initialization drives the view
 * model's OnInitialized and then OnLoaded. The callback dependency properties copy their new
 * values into that view model when they change, and every Visibility change is mirrored onto the
 * view model's Show flag. Once loaded, the control listens to MouseUp on its whole window. It runs
 * CollapseCommand when a click lands outside its bounds while the panel is shown, unless a
 * one-shot ignore flag is set on the window.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.ViewModels;

namespace Braletor.Goujianwu.UI.Views.Enterprise
{
    /// <summary>
    /// SharedComponentsUploadView.xaml 的交互逻辑
    /// </summary>
    public partial class SharedComponentsUploadView : UserControl, IView
    {
        /// <summary>
        /// Backing field for the lazily created ViewModel; it is set on first read and then kept
        /// for the control's lifetime.
        /// </summary>
        private UploadViewModel _viewModel;

        /// <summary>
        /// A new value is copied to the view model only if the DataContext is an UploadViewModel at
        /// that moment. A value set while the DataContext is something else is not applied later.
        /// </summary>
        public static readonly DependencyProperty AllUploadedCallbackProperty =
            DependencyProperty.Register("AllUploadedCallback", typeof(Action), typeof(SharedComponentsUploadView), new PropertyMetadata(null, (o, e) =>
            {
                var uploadView = o as SharedComponentsUploadView;
                if (uploadView != null)
                {
                    var viewModel = uploadView.DataContext as UploadViewModel;
                    if (viewModel != null)
                    {
                        viewModel.AllUploadedCallback = e.NewValue as Action;
                    }
                }
            }));

        /// <summary>
        /// This command is stored only; the control runs it itself from Window_MouseUp, and nothing
        /// here hands it to the view model.
        /// </summary>
        public static readonly DependencyProperty CollapseCommandProperty =
            DependencyProperty.Register("CollapseCommand", typeof(ICommand), typeof(SharedComponentsUploadView));

        public static readonly DependencyProperty GoCheckUploadsCommandProperty =
            DependencyProperty.Register("GoCheckUploadsCommand", typeof(ICommand), typeof(SharedComponentsUploadView));

        /// <summary>
        /// Uses the same forwarding rule as AllUploadedCallback: the value reaches the view model
        /// only while the DataContext is an UploadViewModel.
        /// </summary>
        public static readonly DependencyProperty ItemUploadedCallbackProperty =
            DependencyProperty.Register("ItemUploadedCallback", typeof(Action), typeof(SharedComponentsUploadView), new PropertyMetadata(null, (o, e) =>
            {
                var uploadView = o as SharedComponentsUploadView;
                if (uploadView != null)
                {
                    var model = uploadView.DataContext as UploadViewModel;
                    if (model != null)
                    {
                        model.ItemUploadedCallback = (Action)e.NewValue;
                    }
                }
            }));

        /// <summary>
        /// This value is stored only; there is no change callback, so the view model is not told
        /// when it changes.
        /// </summary>
        public static readonly DependencyProperty UploadFileOperationProperty =
            DependencyProperty.Register("UploadFileOperation", typeof(OperationEntity), typeof(SharedComponentsUploadView), new PropertyMetadata(null));

        static SharedComponentsUploadView()
        {
            // The default stays Visible. Every change writes Show on the DataContext through
            // dynamic binding, so the DataContext must expose a settable bool Show. For example,
            // setting Collapsed sets Show to false.
            VisibilityProperty.OverrideMetadata(typeof(SharedComponentsUploadView),
                new FrameworkPropertyMetadata(Visibility.Visible, (o, e) =>
                {
                    var view = o as IView;
                    if (view == null) return;

                    ((dynamic)(view.DataContext)).Show = (Visibility)e.NewValue == Visibility.Visible;
                }));
        }

        public SharedComponentsUploadView()
        {
            InitializeComponent();
            // Reading ViewModel here creates it, so the DataContext is the view model from
            // construction on.
            DataContext = ViewModel;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Both view model hooks run here, during initialization, rather than on the Loaded
            // event; OnInitialized runs first.
            ViewModel.OnInitialized();
            ViewModel.OnLoaded();
        }

        public Action AllUploadedCallback
        {
            get
            {
                return (Action)GetValue(AllUploadedCallbackProperty);
            }
            set
            {
                SetValue(AllUploadedCallbackProperty, value);
            }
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

        public Action ItemUploadedCallback
        {
            get
            {
                return (Action)GetValue(ItemUploadedCallbackProperty);
            }
            set
            {
                SetValue(ItemUploadedCallbackProperty, value);
            }
        }

        public OperationEntity UploadFileOperation
        {
            get { return (OperationEntity)GetValue(UploadFileOperationProperty); }
            set { SetValue(UploadFileOperationProperty, value); }
        }

        private UploadViewModel ViewModel
        {
            get
            {
                // The view model is created on first read, passing this view and the shared
                // components space id; later reads return the same object.
                return _viewModel ?? (_viewModel = new UploadViewModel(this, SpaceEntityMixin.SharedComponentsSpaceId));
            }
        }

        /// <summary>
        /// The handler is attached to the whole window so clicks outside the control can collapse
        /// it. A control loaded repeatedly in the same window subscribes only once.
        /// </summary>
        private void UploadView_Loaded(object sender, RoutedEventArgs e)
        {
            // GetWindow returns null when the control is not in a window yet, and in that case no
            // handler is attached.
            var window = System.Windows.Window.GetWindow(this);
            if (window != null)
            {
                window.MouseUp -= Window_MouseUp;
                window.MouseUp += Window_MouseUp;
            }
        }

        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var window = sender as System.Windows.Window;
            if (window != null)
            {
                // A set ignore flag swallows this one click and is then cleared, so the next click
                // is handled normally.
                bool ignore = Services.MouseService.GetIgnoreMouseClickWhenModalWindowPopup(window);
                if (!ignore)
                {
                    // The position is relative to this control, so a click is outside when a
                    // coordinate is negative or beyond ActualWidth or ActualHeight. For a 300x200
                    // control, (-5, 50) or (310, 20) counts as outside, while (150, 100) does
                    // nothing.
                    var position = e.GetPosition(this);
                    if (position.X < 0 || position.Y < 0 || position.X > ActualWidth || position.Y > ActualHeight)
                    {
                        // Collapses only while the view model reports Show as true and the command
                        // is set and can execute. The null-conditional calls keep an unset command
                        // from throwing.
                        if ((((dynamic)DataContext).Show == true) && CollapseCommand?.CanExecute(null) == true)
                        {
                            CollapseCommand?.Execute(null);
                        }
                    }
                }
                else
                {
                    Services.MouseService.SetIgnoreMouseClickWhenModalWindowPopup(window, false);
                }
            }

        }

        /// <summary>
        /// These explicit IView members forward to the control's own DataContext, Dispatcher and
        /// events.
        /// </summary>
        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }
        Dispatcher IView.Dispatcher
        {
            get { return Dispatcher; }
        }
        event EventHandler IView.Initialized
        {
            add { Initialized += value; }
            remove { Initialized -= value; }
        }
        event RoutedEventHandler IView.Loaded
        {
            add { Loaded += value; }
            remove { Loaded -= value; }
        }
        event RoutedEventHandler IView.Unloaded
        {
            add { Unloaded += value; }
            remove { Unloaded -= value; }
        }
    }
}
