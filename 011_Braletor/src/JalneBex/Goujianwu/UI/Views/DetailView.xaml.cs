/*
 * A WPF user control that exposes itself through the IView interface and mirrors a bound RfaDetail
 * into its view model. The interface members forward to the control's own DataContext, Dispatcher
 * and lifecycle events. The Detail dependency property's change callback passes each new value to
 * the view model under the name "Detail".
 */
using Braletor.JalneBex.Goujianwu.Core.Entities.Business;
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;
using Braletor.JalneBex.Goujianwu.UI.Mixins;
using Braletor.JalneBex.Goujianwu.UI.Views.DragDropViews;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Braletor.JalneBex.Goujianwu.UI.Views
{
    /// <summary>
    /// DetailView.xaml 的交互逻辑
    /// </summary>
    public partial class DetailView : UserControl, IView
    {
        public DetailView()
        {
            // Loads the XAML markup, which must happen before any named element in it is used.
            InitializeComponent();
        }

        #region IView interface implementation

        /// <summary>
        /// The explicit IView members forward to the members the control inherits, so code holding
        /// only an IView works on the real element.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }

        System.Windows.Threading.Dispatcher IView.Dispatcher
        {
            get
            {
                return this.Dispatcher;
            }
        }

        event System.EventHandler IView.Initialized
        {
            add
            {
                Initialized += value;
            }
            remove
            {
                Initialized -= value;
            }
        }

        event System.Windows.RoutedEventHandler IView.Loaded
        {
            add
            {
                ((System.Windows.Controls.UserControl)this).Loaded += value;
            }
            remove
            {
                ((System.Windows.Controls.UserControl)this).Loaded -= value;
            }
        }

        event System.Windows.RoutedEventHandler IView.Unloaded
        {
            add
            {
                ((System.Windows.Controls.UserControl)this).Unloaded += value;
            }
            remove
            {
                ((System.Windows.Controls.UserControl)this).Unloaded -= value;
            }
        }

        #endregion IView interface implementation

        #region DependencyProperty

        /// <summary>
        /// The default is null. WPF runs the callback on each real change of Detail, and the
        /// callback hands the control to MvvmDeconstruct with a lambda that sets the view model's
        /// "Detail" property to the new value.
        /// </summary>
        public static readonly DependencyProperty DetailProperty =
       DependencyProperty.Register("Detail", typeof(RfaDetail), typeof(DetailView),
           new PropertyMetadata(null, (o, e) =>
           {
               o.MvvmDeconstruct(null, viewModel =>
               {
                   viewModel.SetProperty("Detail", e.NewValue);
               });
           }));

        public RfaDetail Detail
        {
            get { return (RfaDetail)GetValue(DetailProperty); }
            // Setting a value equal to the current one raises no change callback, so the view
            // model is not updated again.
            set { SetValue(DetailProperty, value); }
        }

        #endregion
    }
}
