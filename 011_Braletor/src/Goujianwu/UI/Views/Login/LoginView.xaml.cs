using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Views.Login
{
    /// <summary>
    /// The sign-in form LoginDialog holds; LoginViewModel serves it.
    /// </summary>
    public partial class LoginView : UserControl, IView
    {
        public LoginView()
        {
            InitializeComponent();
        }
    }
}
