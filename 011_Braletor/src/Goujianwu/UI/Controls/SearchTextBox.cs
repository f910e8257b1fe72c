using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Controls
{
    /// <summary>
    /// The text box a search keyword is typed in.
    /// </summary>
    public class SearchTextBox : TextBox
    {
    }
}
