using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Controls
{
    /// <summary>
    /// The tree of categories or folders a view shows.
    /// </summary>
    public class AdvancedTreeView : TreeView
    {
    }
}
