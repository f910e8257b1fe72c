/*
 * Hosts the login view and waits for the user service's sign-in event, then runs OnSuccess and
 * closes itself. The handler is attached on Loaded and detached either on Closing or once sign-in
 * succeeds. Closing also disposes the login view's DataContext when it is disposable. Setting
 * ShowTips switches the login view between square corners and a 4-unit rounded radius.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Interfaces;
using System.Windows.Controls;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Events;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.ViewModels.Login;

namespace Braletor.Goujianwu.UI.Views.Login
{
    public partial class LoginDialog : ModalWindow, IView
    {
        //没有使用ModalWindow对话框自己的命令，但是基类BaseWindow64里绑定了这两个属性，还是得实现。
        public override ICommand CancelCommand { get { return base.CancelCommand; } }

        private ICommand _confirmCommand;
        public override ICommand ConfirmCommand
        {
            get
            {
                // Built on first read and reused after that; its action is empty.
                return _confirmCommand ?? (_confirmCommand = new DelegateCommand(parameter =>
                {
                }));
            }
        }

        ContainerProxy<LoginDialog> Proxy { get; }

        /// <summary>
        /// Looked up through the container on every access rather than cached, so Loaded, Closing
        /// and the sign-in handler each resolve the service again.
        /// </summary>
        IUserService UserService => Proxy.GetContainer().GetService<IUserService>();

        public LoginDialog()
        {
            InitializeComponent();
            Proxy = new ContainerProxy<LoginDialog>();
            Loaded += LoginDialog_Loaded;
            Closing += LoginDialog_Closing;
        }

        private void LoginDialog_Closing(object sender, CancelEventArgs e)
        {
            // Detaching here keeps a later sign-in from calling OnSuccess or Close on a dialog
            // that has already closed.
            UserService.UserSignedIn -= Manager_UserLoggedIn;

            (LoginView.DataContext as IDisposable)?.Dispose();
        }

        private void LoginDialog_Loaded(object sender, RoutedEventArgs e)
        {
            UserService.UserSignedIn += Manager_UserLoggedIn;
        }

        /// <summary>
        /// The default of 4 on each corner is the same radius that ShowTips false restores.
        /// </summary>
        public static readonly DependencyProperty LoginViewCornerRadiusProperty = DependencyProperty.Register(
            "LoginViewCornerRadius", typeof(CornerRadius), typeof(LoginDialog), new PropertyMetadata(new CornerRadius(4, 4, 4, 4)));

        public CornerRadius LoginViewCornerRadius
        {
            get { return (CornerRadius)GetValue(LoginViewCornerRadiusProperty); }
            set { SetValue(LoginViewCornerRadiusProperty, value); }
        }

        /// <summary>
        /// Callbacks are stored as dependency properties and default to null. OnSuccess is invoked
        /// with a null check, so leaving it unset simply skips it.
        /// </summary>
        public static readonly DependencyProperty OnFailProperty = DependencyProperty.Register(
    "OnFail", typeof(Action), typeof(LoginDialog), new PropertyMetadata(null));

        public Action OnFail
        {
            get { return (Action)GetValue(OnFailProperty); }
            set { SetValue(OnFailProperty, value); }
        }
        public static readonly DependencyProperty OnSuccessProperty = DependencyProperty.Register(
    "OnSuccess", typeof(Action), typeof(LoginDialog), new PropertyMetadata(null));

        public Action OnSuccess
        {
            get { return (Action)GetValue(OnSuccessProperty); }
            set { SetValue(OnSuccessProperty, value); }
        }

        public static readonly DependencyProperty ShowTipsProperty = DependencyProperty.Register(
            "ShowTips", typeof(bool), typeof(LoginDialog), new PropertyMetadata(false, (o, e) =>
            {
                if (!(o is LoginDialog loginDialog))
                    return;
                // Only a true value squares the corners. False, or any non-bool value, brings back
                // the 4-unit rounding.
                if (e.NewValue is bool isShow && isShow)
                {
                    loginDialog.LoginViewCornerRadius = new CornerRadius(0, 0, 0, 0);
                }
                else
                {
                    loginDialog.LoginViewCornerRadius = new CornerRadius(4, 4, 4, 4);
                }
            }));


        public bool ShowTips
        {
            get { return (bool)GetValue(ShowTipsProperty); }
            set { SetValue(ShowTipsProperty, value); }
        }


        private void Manager_UserLoggedIn(object sender, EventArgs e)
        {
            // The handler closes the window, so its work is queued onto the dialog's own
            // dispatcher at Input priority rather than run on the thread that raised the event.
            Dispatcher.TryInvoke(DispatcherPriority.Input, () =>
            {
                OnSuccess?.Invoke();
                // The handler is detached before Close, and the Closing handler then removes it
                // once more.
                UserService.UserSignedIn -= Manager_UserLoggedIn;
                Close();
            });
        }
    }
}
