/*
 * Hosts the network notification UI and gives each instance its own newly created
 * NetworkNotifyViewModel as data context.
 */
using Braletor.Goujianwu.UI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// NetworkNotifyView.xaml 的交互逻辑
    /// </summary>
    public partial class NetworkNotifyView : UserControl
    {
        public NetworkNotifyView()
        {
            InitializeComponent();
            this.DataContext = new NetworkNotifyViewModel();
        }
    }
}
