using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// The category tabs; CategoryTabViewModel serves it.
    /// </summary>
    public partial class CategoryTabView : UserControl, IView
    {
        public CategoryTabView()
        {
            InitializeComponent();
        }
    }
}
