/*
 * Hosts the upload panel for the shared-templates space, backed by an UploadViewModel that the
 * control creates lazily with itself and the space id and sets as its DataContext. The callback
 * dependency properties pass their new values to that view model, and Visibility changes set the
 * DataContext's Show flag. OnInitialized runs the view model's OnInitialized and then its
 * OnLoaded. UploadView_Loaded subscribes to the host window's MouseUp, so a click outside the
 * control's bounds runs CollapseCommand while the panel is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Braletor.Goujianwu.UI.ViewModels;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Services;
using System.ComponentModel.Composition;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.Core.Compatibility;

namespace Braletor.Goujianwu.UI.Views.Enterprise
{
    public partial class SharedTempletsUploadView : UserControl, IView
    {
        #region DependencyProperty

        public static readonly DependencyProperty AllUploadedCallbackProperty
            = DependencyProperty.Register("AllUploadedCallback", typeof(Action), typeof(SharedTempletsUploadView), new PropertyMetadata(default(Action), (o, e) =>
                {
                    // The value reaches the view model only when the DataContext is an
                    // UploadViewModel at the moment the property changes; otherwise it is kept on
                    // the control only.
                    if (o is SharedTempletsUploadView view && view.DataContext is UploadViewModel uploadViewModel)
                    {
                        uploadViewModel.AllUploadedCallback = e.NewValue as Action;
                    }
                }));
        public Action AllUploadedCallback
        {
            get => (Action)GetValue(AllUploadedCallbackProperty);
            set => SetValue(AllUploadedCallbackProperty, value);
        }

        public static readonly DependencyProperty CollapseCommandProperty
            = DependencyProperty.Register("CollapseCommand", typeof(ICommand), typeof(SharedTempletsUploadView));
        public ICommand CollapseCommand
        {
            get { return (ICommand)GetValue(CollapseCommandProperty); }
            set { SetValue(CollapseCommandProperty, value); }
        }

        public static readonly DependencyProperty GoCheckUploadsCommandProperty
            = DependencyProperty.Register("GoCheckUploadsCommand", typeof(ICommand), typeof(SharedTempletsUploadView));
        public ICommand GoCheckUploadsCommand
        {
            get { return (ICommand)GetValue(GoCheckUploadsCommandProperty); }
            set { SetValue(GoCheckUploadsCommandProperty, value); }
        }

        public static readonly DependencyProperty ItemUploadedCallbackProperty
            = DependencyProperty.Register("ItemUploadedCallback", typeof(Action), typeof(SharedTempletsUploadView), new PropertyMetadata(default(Action), (o, e) =>
            {
                if (o is SharedTempletsUploadView view && view.DataContext is UploadViewModel uploadViewModel)
                {
                    uploadViewModel.ItemUploadedCallback = (Action)e.NewValue;
                }
            }));
        public Action ItemUploadedCallback
        {
            get => (Action)GetValue(ItemUploadedCallbackProperty);
            set => SetValue(ItemUploadedCallbackProperty, value);
        }
        
        static SharedTempletsUploadView()
        {
            // Overriding Visibility metadata makes showing or hiding the control set Show on the
            // DataContext, which must expose a writable bool Show because the dynamic assignment
            // is bound at runtime.
            VisibilityProperty.OverrideMetadata(typeof(SharedTempletsUploadView), new FrameworkPropertyMetadata(Visibility.Visible,
                 new PropertyChangedCallback((o, e) =>
                 {
                     IView view = o as IView;
                     if (view == null)
                     {
                         return;
                     }

                     ((dynamic)view.DataContext).Show = (Visibility)e.NewValue == Visibility.Visible;
                 })));
        }

        public static readonly DependencyProperty UploadFileOperationProperty =
            DependencyProperty.Register("UploadFileOperation", typeof(OperationEntity), typeof(SharedTempletsUploadView), new PropertyMetadata(null));

        public OperationEntity UploadFileOperation
        {
            get { return (OperationEntity)GetValue(UploadFileOperationProperty); }
            set { SetValue(UploadFileOperationProperty, value); }
        }

        #endregion

        public SharedTempletsUploadView()
        {
            InitializeComponent();

            DataContext = ViewModel;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // The ViewModel getter has already created the view model in the constructor, so both
            // calls reach the same instance, in this order.
            ViewModel.OnInitialized();

            ViewModel.OnLoaded();
        }

        private UploadViewModel _viewModel = null;
        private UploadViewModel ViewModel
        {
            get
            {
                // Created once on first access and reused for the control's lifetime.
                return _viewModel ?? (_viewModel = new UploadViewModel(this, SpaceEntityMixin.SharedTemplatesSpaceId));
            }
        }

        private void UploadView_Loaded(object sender, RoutedEventArgs e)
        {
            Window win = Window.GetWindow(this);
            if (win != null)
            {
                // Removing before adding keeps a single subscription if Loaded fires more than
                // once.
                win.MouseUp -= Window_MouseUp;
                win.MouseUp += Window_MouseUp;
            }
        }

        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Window window = sender as Window;
            // When the window's ignore flag is set, this click is consumed and the flag is reset,
            // so only the next click can collapse the panel.
            if (window != null && !MouseService.GetIgnoreMouseClickWhenModalWindowPopup(window))
            {
                // The position is relative to this control, so it is outside when negative or past
                // the actual size; with ActualWidth 300, a click at X 320 counts as outside.
                Point p = e.GetPosition(this);
                if (p.X < 0 || p.Y < 0 || p.X > this.ActualWidth || p.Y > this.ActualHeight)
                {
                    // If Show is false, the test short-circuits to false; if Show is true and
                    // CollapseCommand is null, the result is null, which ?? turns into false.
                    if ((((dynamic)DataContext).Show && CollapseCommand?.CanExecute(null)) ?? false)
                    {
                        CollapseCommand?.Execute(null);
                    }
                }
            }
            else
            {
                MouseService.SetIgnoreMouseClickWhenModalWindowPopup(window, false);
            }
        }
    }
}
