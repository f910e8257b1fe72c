/*
 * Backs the login view. The user name and password pushed in from the view enable LoginCommand and
 * EnterCommand, and LoginCommand signs in through IUserService, sending the current user's id as
 * VirtualUserId. Every outcome goes through NewMessage, which sets the success flag (switching
 * icon and text colour), the text and ShowMessage, whose one-shot timer hides the message after
 * three seconds. Server reason codes are mapped to fixed display texts by ConvertErrorMessage. The
 * commands are created in OnInitialized, so they are null before it runs.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Views;
using Resources = Braletor.Goujianwu.UI.Properties.Resources;

namespace Braletor.Goujianwu.UI.ViewModels
{
    [TargetView(typeof(LoginView))]
    public class LoginViewModel : BaseViewModel
    {
        public override string Name => "Login";

        public ICommand EnterCommand { get; private set; }

        public ICommand LoginCommand { get; private set; }

        public ICommand RegisterCommand { get; private set; }

        public ICommand ResetPasswordCommand { get; private set; }

        /// <summary>
        /// Static brushes and 96×96 icons shared by all instances: the attention pair is used for
        /// failures and the done pair for success.
        /// </summary>
        private static Brush AttentionForeground { get; } = new SolidColorBrush(Color.FromRgb(245, 166, 35));

        private static ImageSource AttentionIcon { get; } = Resources.attention.AsImageSource(96, 96);

        private static Brush DoneForeground { get; } = new SolidColorBrush(Color.FromRgb(126, 211, 33));

        private static ImageSource DoneIcon { get; } = Resources.done.AsImageSource(96, 96);

        public CornerRadius CornerRadius
        {
            get { return _cornerRadius; }
            private set
            {
                _cornerRadius = value;
                OnPropertyChanged();
            }
        }

        public CornerRadius LeftCornerRadius
        {
            get { return _leftCornerRadius; }
            private set
            {
                _leftCornerRadius = value;
                OnPropertyChanged();
            }
        }

        public string LoginButtonText
        {
            get { return _loginButtonText; }
            set
            {
                _loginButtonText = value;
                OnPropertyChanged();
            }
        }

        public string LoginMessage
        {
            get { return _loginMessage; }
            set
            {
                _loginMessage = value;
                OnPropertyChanged();
            }
        }

        public bool LoginResult
        {
            get { return _loginResult; }
            set
            {
                _loginResult = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(LoginResultIcon));
                OnPropertyChanged(nameof(LoginTextForeground));
            }
        }

        /// <summary>
        /// Derived from LoginResult; the LoginResult setter raises changes for this and
        /// LoginTextForeground so bindings refresh.
        /// </summary>
        public ImageSource LoginResultIcon => LoginResult ? DoneIcon : AttentionIcon;

        public Brush LoginTextForeground => LoginResult ? DoneForeground : AttentionForeground;

        public string Password
        {
            // The getter is private, so the value is written from outside but read only by this
            // class.
            private get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged();
                // Both commands use the same can-execute rule, so every change to the value
                // re-evaluates both.
                RaiseCanExecuteChanged(LoginCommand, EnterCommand);
            }
        }

        public CornerRadius RightCornerRadius
        {
            get { return _rightCornerRadius; }
            private set
            {
                _rightCornerRadius = value;
                OnPropertyChanged();
            }
        }

        public bool ShowMessage
        {
            get { return _showMessage; }
            set
            {
                _showMessage = value;
                if (_showMessage)
                {
                    // The first message creates a one-shot timer (period -1); later messages
                    // restart its 3000 ms countdown instead of creating another. The callback runs
                    // on a thread-pool thread and sets ShowMessage back to false.
                    if (_timer == null)
                    {
                        _timer = new Timer(obj => { ShowMessage = false; }, null, 3000, -1);
                    }
                    else
                    {
                        _timer.Change(3000, -1);
                    }
                }
                OnPropertyChanged();
            }
        }

        public string UserName
        {
            private get { return _userName; }
            set
            {
                _userName = value;
                OnPropertyChanged();
                RaiseCanExecuteChanged(LoginCommand, EnterCommand);
            }
        }

        internal IUserService UserService => _userService ?? (_userService = Container.GetService<IUserService>());

        public override void OnInitialized()
        {
            // Registering and resetting a password open web pages through the shell.
            RegisterCommand = new DelegateCommand(parameter =>
            {
                Process.Start("http://www.parts-portal.example/signup");
            });
            ResetPasswordCommand = new DelegateCommand(parameter =>
            {
                Process.Start("https://account.parts-portal.example/forgetInit");
            });
            LoginCommand = new DelegateCommand(async parameter =>
            {
                // These checks repeat the can-execute rule because EnterCommand calls Execute
                // directly.
                if (string.IsNullOrWhiteSpace(UserName))
                {
                    NewMessage("请输入用户名", false);
                    return;
                }

                if (string.IsNullOrWhiteSpace(Password))
                {
                    NewMessage("请输入密码", false);
                    return;
                }
                // The button text shows the in-progress label while sign-in runs and is restored
                // once the call returns.
                LoginButtonText = "登  录  中";
                // GetUser is awaited first to get the current user's id, which is sent with the
                // credentials.
                var result = await UserService.SignIn(new SignInEntity
                {
                    UserName = UserName,
                    Password = Password,
                    VirtualUserId = (await UserService.GetUser()).Data.Id
                });
                LoginButtonText = "登  录";
                if (result.Result == Result.Fail)
                {
                    // An empty reason gives the generic message; otherwise the code is mapped, and
                    // unknown codes also give the generic text.
                    NewMessage(string.IsNullOrWhiteSpace(result.Reason)
                        ? "未知登录异常，请联系管理员"
                        : ConvertErrorMessage(result.Reason), false);
                    return;
                }
                NewMessage("登录成功", true);
                // The fields are cleared only on success, and the setters then disable both
                // commands.
                UserName = "";
                Password = "";
            },
            parameter => !string.IsNullOrWhiteSpace(UserName) && !string.IsNullOrWhiteSpace(Password));
            EnterCommand = new DelegateCommand(parameter =>
            {
                // Only the Return key starts a login; other keys and non-key parameters are
                // ignored.
                if ((parameter as KeyEventArgs)?.Key == Key.Return)
                {
                    LoginCommand.Execute(null);
                }
            },
            parameter => !string.IsNullOrWhiteSpace(UserName) && !string.IsNullOrWhiteSpace(Password));
        }

        private string ConvertErrorMessage(string reason)
        {
            // Matching ignores case because of ToLower, so "SERVER.ERROR" maps like
            // "server.error".
            switch (reason.ToLower())
            {
                case "username.or.password.invalid":
                    return "账号或者密码错误";
                case "identity.not.verified":
                    return "账户未激活";
                case "oauth.unauthorized.grant.type":
                    return "授权类型错误";
                case "server.error":
                    return "服务器异常";
                case "file.uploading":
                    return "文件正在上传，暂时无法登录";
                default:
                    return "未知登录异常，请联系管理员";
            }
        }

        private void NewMessage(string message, bool result)
        {
            // LoginResult is set first, so the icon and colour are updated before the message
            // becomes visible.
            LoginResult = result;
            LoginMessage = message;
            ShowMessage = true;
        }

        /// <summary>
        /// The corner radii start at zero, and their setters are private.
        /// </summary>
        private CornerRadius _cornerRadius = new CornerRadius(0);
        private CornerRadius _leftCornerRadius = new CornerRadius(0);
        private string _loginButtonText = "登  录";
        private string _loginMessage;
        private string _password;
        /// <summary>
        /// Starts true, so the initial icon and colour are the success ones.
        /// </summary>
        private bool _loginResult = true;
        private CornerRadius _rightCornerRadius = new CornerRadius(0);
        private bool _showMessage;
        private Timer _timer;
        private string _userName;
        private IUserService _userService;
    }
}
