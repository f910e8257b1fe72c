using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI
{
    /// <summary>
    /// Message box content with a confirm and a cancel button: either button records the answer in Result
    /// and closes the window hosting it; pressing the left button elsewhere on it drags that window.
    /// </summary>
    public partial class ExtendMsgBox : UserControl
    {
        public ExtendMsgBox()
        {
            InitializeComponent();
        }

        public bool? Result { get; private set; }

        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                Window.GetWindow(this)?.DragMove();
            }
        }

        private void YesBtn_Click(object sender, RoutedEventArgs e)
        {
            Answer(true);
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Answer(false);
        }

        private void Answer(bool result)
        {
            Result = result;
            Window.GetWindow(this)?.Close();
        }
    }
}
