/*
 * Runs the enterprise sign-in dialog. LoginCommand calls Login, which checks the user name and
 * then the password, shows a busy caption, and awaits SignInToEnterpriseSpace. On failure it shows
 * the translated reason, or a fixed message if translation fails. On success it clears both fields
 * and raises LoggedIn. Editing either field hides the current error.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Views.Login;

namespace Braletor.Goujianwu.UI.ViewModels.Login
{
	[TargetView( typeof( EnterpriseLoginDialog ) )]
	internal class EnterpriseLoginViewModel : BaseLoginViewModel
	{
		public EnterpriseLoginViewModel()
		{
			// The command only starts Login; all feedback to the user goes through ShowError and
			// LoginButtonText.
			LoginCommand = new DelegateCommand( async _ => await Login() );
		}

		#region Events

		public event EventHandler LoggedIn;

		#endregion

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
				// Any edit clears a shown error, so an earlier failure message vanishes as soon as
				// the user corrects the input.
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

		protected override string DefaultLoginButtonText
		{
			get { return "立即登录"; }
		}

		#endregion

		#region Methods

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

			var signInResult = await UserService.SignInToEnterpriseSpace(
				new SignInEntity
				{
					UserName = UserName,
					Password = Password
				} );

			// Any result other than Success counts as a failure here, while the password view
			// model checks only for Result.Failure.
			if ( signInResult.Result != Result.Success )
			{
				LoginButtonText = DefaultLoginButtonText;

				var translateResult = await Translate( signInResult.Reason );
				// If the server reason cannot be translated, a fixed Chinese message is shown
				// instead of the raw reason.
				ShowError( translateResult.Result == Result.Success ? translateResult.Data : "未知登录异常，请联系管理员" );
			}
			else
			{
				LoginButtonText = DefaultLoginButtonText;
				// Clearing the fields also runs HideError through their setters before LoggedIn
				// fires with null event args.
				UserName = string.Empty;
				Password = string.Empty;
				LoggedIn?.Invoke( this, null );
			}
		}

		private IEnterpriseSpaceService EnterpriseSpaceService
		{
			get { return Container.GetService<IEnterpriseSpaceService>(); }
		}

		#endregion
	}
}
