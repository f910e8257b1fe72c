/*
 * Handles password sign-in. LoginCommand checks the user name and then the password, shows the
 * busy caption, and awaits SignIn, then restores the default caption. On Result.Failure it shows
 * the translated reason, or a fixed message if translation fails. Otherwise it clears both fields.
 * Unlike the enterprise variant, it raises no event after success.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Commands;

namespace Braletor.Goujianwu.UI.ViewModels.Login
{
	internal class PasswordLoginViewModel : BaseLoginViewModel
	{
		public PasswordLoginViewModel()
		{
			LoginCommand = new DelegateCommand( async _ => await Login() );
		}

		#region Properties

		public ICommand LoginCommand { get; }

		private string _password;

		public string Password
		{
			get { return _password; }
			set
			{
				_password = value;
				OnPropertyChanged();
				HideError();
			}
		}

		private string _userName;

		public string UserName
		{
			get { return _userName; }
			set
			{
				_userName = value;
				OnPropertyChanged();
				HideError();
			}
		}

		#endregion

		#region Private methods

		private async Task Login()
		{
			if ( string.IsNullOrWhiteSpace( UserName ) )
			{
				ShowError( "请输入用户名" );
				return;
			}

			if ( string.IsNullOrWhiteSpace( Password ) )
			{
				ShowError( "请输入密码" );
				return;
			}

			LoginButtonText = "登  录  中";

			var signInResult = await UserService.SignIn( new SignInEntity { UserName = UserName, Password = Password } );

			// The caption is restored before the outcome is checked, so both the failure path and
			// the success path end with the default text.
			LoginButtonText = DefaultLoginButtonText;

			// Only Result.Failure is handled as an error, so any other result falls through to
			// clearing the fields.
			if ( signInResult.Result == Result.Failure )
			{
				var translateResult = await Translate( signInResult.Reason );
				ShowError( translateResult.Result == Result.Success ? translateResult.Data : "未知登录异常，请联系管理员" );
				return;
			}

			// The setters also call HideError, so a successful sign-in leaves no error showing.
			UserName = string.Empty;
			Password = string.Empty;
		}

		#endregion
	}
}
