/*
 * Displays the no-private-content UI and binds each instance to a new NoPrivateContentViewModel
 * created after InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.ViewModels;

namespace Braletor.Goujianwu.UI.Views
{
    public partial class NoPrivateContentView : UserControl
    {
        public NoPrivateContentView()
        {
            InitializeComponent();
            NoPrivateContentViewModel viewModel = new NoPrivateContentViewModel();
            DataContext = viewModel;
        }
    }
}
