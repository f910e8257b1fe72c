/*
 * Holds the state and helpers shared by the login view models. It keeps an error message with its
 * own visibility flag and a login button caption that falls back to a default each subclass can
 * override. It also looks up services from the container and translates server reasons with the
 * translator. ShowError writes the text before making it visible, while HideError only hides it
 * and leaves the old text in place.
 */
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.ViewModels.Login
{
	internal abstract class BaseLoginViewModel : BaseViewModel
	{
		#region Properties

		private string _errorMessage;

		public string ErrorMessage
		{
			get { return _errorMessage; }
			set
			{
				_errorMessage = value;
				OnPropertyChanged( "ErrorMessage" );
			}
		}

		private bool _isErrorMessageVisible;

		public bool IsErrorMessageVisible
		{
			get { return _isErrorMessageVisible; }
			set
			{
				_isErrorMessageVisible = value;
				OnPropertyChanged( "IsErrorMessageVisible" );
			}
		}

		#endregion

		#region loginButton

		private string _loginButtonText;

		public string LoginButtonText
		{
			get
			{
				// A stored caption that is null or empty is replaced by DefaultLoginButtonText, so
				// setting LoginButtonText to either one brings back the subclass default.
				if ( !string.IsNullOrEmpty( _loginButtonText ) )
				{
					return _loginButtonText;
				}
				return DefaultLoginButtonText;
			}
			set
			{
				_loginButtonText = value;
				OnPropertyChanged( "LoginButtonText" );
			}
		}

		protected virtual string DefaultLoginButtonText
		{
			get { return "登录/注册"; }
		}

		#endregion

		#region Tools

		/// <summary>
		/// These service properties are resolved from the container on every access and are not
		/// cached.
		/// </summary>
		protected IStringValidator StringValidator
		{
			get { return Container.GetService<IStringValidator>(); }
		}

		protected IUserService UserService
		{
			get { return Container.GetService<IUserService>(); }
		}

		private ITranslator Translator
		{
			get { return Container.GetService<ITranslator>(); }
		}

		protected void HideError()
		{
			IsErrorMessageVisible = false;
		}

		protected void ShowError( string message )
		{
			ErrorMessage = message;
			IsErrorMessageVisible = true;
		}

		protected Task<ResultWrapper<string>> Translate( string text )
		{
			// Callers check the Result of the returned wrapper and use Data only on Success.
			return Translator.Translate( text, Language.EN, Language.ZH );
		}

		#endregion
	}
}
