using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Controls
{
    /// <summary>
    /// A button the styles give an icon.
    /// </summary>
    public class IconButton : Button
    {
    }
}
