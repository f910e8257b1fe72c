/*
 * Code-behind for the notification bubble; its constructor only loads the XAML content through
 * InitializeComponent.
 */
namespace Braletor.Goujianwu.UI.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// NotificationBubble.xaml 的交互逻辑
    /// </summary>
    public partial class NotificationBubble : UserControl
    {
        public NotificationBubble()
        {
            this.InitializeComponent();
        }
    }
}
