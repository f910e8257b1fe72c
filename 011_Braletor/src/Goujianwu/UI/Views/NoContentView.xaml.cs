/*
 * Gives a WPF user control that can be handled through the IView interface. The constructor loads
 * its content from XAML, and each IView member forwards straight to the control's own inherited
 * member, so the interface adds no state of its own.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// NoContentView.xaml 的交互逻辑
    /// </summary>
    public partial class NoContentView : UserControl,IView
    {
        public NoContentView()
        {
            InitializeComponent();
        }
        #region IView Members

        /// <summary>
        /// Setting this through IView writes the control's DataContext. WPF passes that value down
        /// to child elements that have no DataContext of their own.
        /// </summary>
        object IView.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }

        System.Windows.Threading.Dispatcher IView.Dispatcher
        {
            get { return this.Dispatcher; }
        }

        event EventHandler IView.Initialized
        {
            add { this.Initialized += value; }
            remove { this.Initialized -= value; }
        }

        event RoutedEventHandler IView.Loaded
        {
            add { this.Loaded += value; }
            remove { this.Loaded -= value; }
        }

        event RoutedEventHandler IView.Unloaded
        {
            add { this.Unloaded += value; }
            remove { this.Unloaded -= value; }
        }

        #endregion
    }
}
