/*
 * Code-behind for a view marked as IView whose constructor only loads its XAML.
 */
using System.Windows.Controls;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;

namespace Braletor.JalneBex.Goujianwu.UI.Views
{
    public partial class SearchView : UserControl, IView
    {
        public SearchView()
        {
            InitializeComponent();
        }
    }
}
