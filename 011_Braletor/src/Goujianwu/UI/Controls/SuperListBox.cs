using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Controls
{
    /// <summary>
    /// The list box of a view's items.
    /// </summary>
    public class SuperListBox : ListBox
    {
    }
}
