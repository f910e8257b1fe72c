/*
 * A view with no code-behind logic beyond loading its markup.
 */
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Interfaces;

using System.Windows;
using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// SearchView.xaml 的交互逻辑
    /// </summary>
    public partial class SearchView : UserControl, IView
    {
        public SearchView()
        {
            this.InitializeComponent();
        }
    }
}
