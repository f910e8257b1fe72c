using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// The category tabs; CategoryTabViewModel serves it. No file gives it a layout yet.
    /// </summary>
    public partial class CategoryTabView : UserControl, IView
    {
    }
}
