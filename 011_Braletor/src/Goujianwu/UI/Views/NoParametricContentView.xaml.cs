/*
 * Supplies a second WPF user control with the same IView wiring. The constructor builds its XAML
 * content. The interface's data context, dispatcher and three lifecycle events all map onto the
 * control's own inherited members, so a subscriber sees the same events whether it goes through
 * IView or through the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// NoParametricContentView.xaml 的交互逻辑
    /// </summary>
    public partial class NoParametricContentView : UserControl, IView
    {
        public NoParametricContentView()
        {
            InitializeComponent();
        }
        #region IView implement

        object IView.DataContext
        {
            get
            {
                return this.DataContext; 
            }
            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Returns the dispatcher of the thread that created the control. Work that touches the
        /// control from another thread has to be queued through it.
        /// </summary>
        System.Windows.Threading.Dispatcher IView.Dispatcher
        {
            get
            {
                return this.Dispatcher; 
            }
        }

        event EventHandler IView.Initialized
        {
            add
            {
                this.Initialized += value; 
            }
            remove
            {
                this.Initialized -= value; 
            }
        }

        event RoutedEventHandler IView.Loaded
        {
            add
            {
                this.Loaded += value; 
            }
            remove
            {
                this.Loaded -= value; 
            }
        }

        event RoutedEventHandler IView.Unloaded
        {
            add
            {
                this.Unloaded += value; 
            }
            remove
            {
                this.Unloaded -= value; 
            }
        }

        #endregion
    }
}
