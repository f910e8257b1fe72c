/*
 * Drives a login screen: it holds the user name, password and feedback state that the view binds
 * to, and turns login attempts into calls on the sign-in service. Setting either credential
 * re-checks whether the login and Enter commands may run. A login attempt validates input, shows a
 * progress caption, maps service failures to messages through a callback, and on success clears
 * the fields and may prompt for an invite code. Each message goes through one helper that sets the
 * success flag, text and visibility together, and a one-shot timer hides the message after three
 * seconds.
 */
using Braletor.JalneBex.Goujianwu.Services.Exceptions;
using Braletor.JalneBex.Goujianwu.Services.GoujianwuServices;
using Braletor.JalneBex.Goujianwu.Tools.Mixins;
using Braletor.JalneBex.Goujianwu.UI.Attributes;
using Braletor.JalneBex.Goujianwu.UI.Commands;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Res = Braletor.JalneBex.Goujianwu.UI.Properties.Resources;


namespace Braletor.JalneBex.Goujianwu.UI.ViewModels
{
    [TargetView(typeof(Views.LoginView))]
    public class LoginViewModel : BaseViewModel
    {
        private CornerRadius _cornerRadius = new CornerRadius(0);

        private CornerRadius _leftCornerRadius = new CornerRadius(0);

        private string _loginButtonText = "登  录";

        /// <summary>
        /// Starts true, so the success icon and colour are in place until the first message sets
        /// them.
        /// </summary>
        private bool _loginResult = true;

        private string _loginMessage;

        private string _password;

        private CornerRadius _rightCornerRadius = new CornerRadius(0);

        private bool _showMessage;

        /// <summary>
        /// Created on the first message and reused afterwards; its period of -1 makes it fire once
        /// per countdown.
        /// </summary>
        private Timer _timer;

        private string _userName;

        public override string Name { get; } = "Login";

        public CornerRadius CornerRadius
        {
            get { return _cornerRadius; }
            private set
            {
                _cornerRadius = value;
                OnPropertyChanged(nameof(CornerRadius));
            }
        }

        public ICommand EnterCommand { get; private set; }

        public CornerRadius LeftCornerRadius
        {
            get { return _leftCornerRadius; }
            private set
            {
                _leftCornerRadius = value;
                OnPropertyChanged(nameof(LeftCornerRadius));
            }
        }

        public string LoginButtonText
        {
            get { return _loginButtonText; }
            set
            {
                _loginButtonText = value;
                OnPropertyChanged(nameof(LoginButtonText));
            }
        }

        public ICommand LoginCommand { get; private set; }

        public string LoginMessage
        {
            get { return _loginMessage; }
            set
            {
                _loginMessage = value;
                OnPropertyChanged(nameof(LoginMessage));
            }
        }

        public bool LoginResult
        {
            get { return _loginResult; }
            set
            {
                _loginResult = value;
                OnPropertyChanged(nameof(LoginResult));
                // LoginResultIcon and LoginTextForeground are computed from this flag and have no
                // setters, so their change notifications must be raised here.
                OnPropertyChanged(nameof(LoginResultIcon));
                OnPropertyChanged(nameof(LoginTextForeground));
            }
        }

        public ImageSource LoginResultIcon => LoginResult ? DoneIcon : AttentionIcon;

        public Brush LoginTextForeground => LoginResult ? DoneForground : AttentionForground;

        public string Password
        {
            // The getter is private, so a bound view can write the password but never read it
            // back.
            private get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
                // Each edit re-evaluates CanExecute, so the login button enables as soon as both
                // fields hold non-blank text.
                RaiseCanExecuteChanged();
            }
        }

        public ICommand RegisterCommand { get; private set; }

        public ICommand ResetPasswordCommand { get; private set; }

        public CornerRadius RightCornerRadius
        {
            get { return _rightCornerRadius; }
            private set
            {
                _rightCornerRadius = value;
                OnPropertyChanged(nameof(RightCornerRadius));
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
                    if (_timer == null)
                    {
                        // The callback runs on a thread-pool thread after 3000 ms and sets the
                        // property to false; the false branch leaves the timer untouched.
                        _timer = new Timer(obj => { ShowMessage = false; }, null, 3000, -1);
                    }
                    else
                    {
                        // Restarts the countdown, so a newer message gets the full three seconds:
                        // a message at 0 s followed by one at 2 s hides at 5 s.
                        _timer.Change(3000, -1);
                    }
                }
                OnPropertyChanged(nameof(ShowMessage));
            }
        }

        public string UserName
        {
            private get { return _userName; }
            set
            {
                _userName = value;
                OnPropertyChanged(nameof(UserName));
                RaiseCanExecuteChanged();
            }
        }

        private static Brush AttentionForground { get; } =
            new SolidColorBrush(Color.FromRgb(245, 166, 35));

        /// <summary>
        /// These are static, so the 96x96 icons are rendered once and shared by every instance.
        /// </summary>
        private static ImageSource AttentionIcon { get; } = Res.attention.AsImageSource(96, 96);
        private static Brush DoneForground { get; } = new SolidColorBrush(Color.FromRgb(126, 211, 33));
        private static ImageSource DoneIcon { get; } = Res.done.AsImageSource(96, 96);

        /// <summary>
        /// The commands are null until this runs; RaiseCanExecuteChanged copes with that through
        /// the as-cast and the null-conditional call.
        /// </summary>
        public override void OnInitialized()
        {
            RegisterCommand = new DelegateCommand(parameter =>
            {
                Process.Start("http://www.portal.example/signup");
            });
            ResetPasswordCommand = new DelegateCommand(parameter =>
            {
                Process.Start("https://account.portal.example/forgetInit");
            });
            LoginCommand = new DelegateCommand(
                parameter =>
                {
                    // The do/while(false) lets a failed check break straight to the end after
                    // posting its message, skipping the sign-in call.
                    do
                    {
                        //Check format first
                        if (string.IsNullOrWhiteSpace(UserName))
                        {
                            NewMessage("请输入用户名", false);
                            break;
                        }
                        if (string.IsNullOrWhiteSpace(Password))
                        {
                            NewMessage("请输入密码", false);
                            break;
                        }

                        // The caption changes before the asynchronous call and is restored in the
                        // continuation, whatever the outcome.
                        LoginButtonText = "登  录  中";
                        // Failures reach this callback rather than the returned task, and each one
                        // produces an error message.
                        var loginTask = GoujianwuServices.Services.SignInAsync(UserName, Password, exception =>
                        {
                            if (exception is GoujianwuServiceException gException)
                            {
                                // Lower-casing the code makes the match case-insensitive, so
                                // "Server.Error" maps to the same message as "server.error".
                                switch (gException.Code.ToLower())
                                {
                                    case "username.or.password.invalid":
                                        NewMessage("用户名或密码错误", false);
                                        break;
                                    case "identity.not.verified":
                                        NewMessage("账户未激活", false);
                                        break;
                                    case "oauth.unauthorized.grant.type":
                                        NewMessage("授权类型错误", false);
                                        break;
                                    case "server.error":
                                        NewMessage("服务器异常", false);
                                        break;
                                    default:
                                        NewMessage("未知登录异常，请联系管理员", false);
                                        break;
                                }
                            }
                            else
                            {
                                NewMessage("登录异常，请联系管理员", false);
                            }
                            ShowMessage = true;
                        }
                            );

                        // The continuation runs after every sign-in attempt, including failed
                        // ones, so the button caption always comes back.
                        loginTask.ContinueWith(task =>
                        {
                            LoginButtonText = "登  录";
                            // The empty property pattern matches only a non-null user, so a null
                            // result posts no success message and leaves the fields as they are.
                            if (task.Result is { } user)
                            {
                                NewMessage("登录成功", true);
                                // Clearing the credentials goes through their setters, which
                                // disables both commands again.
                                UserName = "";
                                Password = "";
                                // When Remind is set, the invite code is read from the form right
                                // after the prompt call; if nothing was entered, it is still the
                                // empty-string default.
                                if (user.Remind)
                                {
                                    var inputWindow = new InviteCodeInput();
                                    GoujianwuViewManager.Manager.PromptForInput(inputWindow, null, null);
                                    GoujianwuServices.Services.SendInviteCode(inputWindow.InviteCode);
                                }
                            }
                        });
                    } while (false);
                },
                parameter => !string.IsNullOrWhiteSpace(UserName) && !string.IsNullOrWhiteSpace(Password)
                );
            // Forwards only Return key presses to the login command and uses the same CanExecute
            // rule, so Enter does nothing while either field is blank.
            EnterCommand = new DelegateCommand(
                parameter =>
                {
                    // A parameter that is not a KeyEventArgs becomes null, and the comparison with
                    // Key.Return then fails, so no login starts.
                    if ((parameter as KeyEventArgs)?.Key == Key.Return)
                        LoginCommand.Execute(null);
                },
                parameter => !string.IsNullOrWhiteSpace(UserName) && !string.IsNullOrWhiteSpace(Password)
                );
        }

        /// <summary>
        /// LoginResult is set first, so the icon and text colour already match the outcome when the
        /// text and visibility change.
        /// </summary>
        private void NewMessage(string message, bool result)
        {
            LoginResult = result;
            LoginMessage = message;
            ShowMessage = true;
        }

        private void RaiseCanExecuteChanged()
        {
            // Both commands depend on the same two fields, so both are notified together.
            TryInvoke(() =>
            {
                (LoginCommand as IRaiseCanExecuteChanged)?.RaiseCanExecuteChanged();
                (EnterCommand as IRaiseCanExecuteChanged)?.RaiseCanExecuteChanged();
            });
        }
    }

    /// <summary>
    /// The attributes describe the form that the invite-code prompt shows; the prompt fills
    /// InviteCode, which the login continuation then sends to the service.
    /// </summary>
    [GoujianwuInput(Label = "正确填写后你和邀请人都可得话费哦")]
    public class InviteCodeInput
    {
        [GoujianwuInputProperty(Label = "邀请码", Description = "请输入邀请码或邀请人手机号", Enable = true)]
        public string InviteCode { get; set; } = string.Empty;
    }
}
