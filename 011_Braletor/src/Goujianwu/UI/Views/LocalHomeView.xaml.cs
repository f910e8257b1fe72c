using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// Interaction logic for LocalHomeView.xaml
    /// </summary>
    public partial class LocalHomeView : UserControl
    {
        /// <summary>
        /// Plain view with no data context setup or visibility-driven refresh, unlike the other
        /// local views.
        /// </summary>
        public LocalHomeView()
        {
            InitializeComponent();
        }
    }
}
