/*
 * Handles SMS sign-in, with a cooldown on sending codes. A System.Threading.Timer, created
 * stopped, calls RefreshCoolingState every second once started. Each tick reads the cooldown
 * length and the last send time from the user service and sets RemainingCoolingSeconds, which
 * stops the timer at zero. Sending needs a valid mobile number, no active cooldown, and a
 * non-blank image captcha from the injected service, and a send that does not throw restarts the
 * timer. Login checks the agreement box, then the mobile number, then the code.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Controls;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.Goujianwu.UI.ViewModels.Login
{
	internal class SmsLoginViewModel : BaseLoginViewModel, IDisposable
	{
		#region Constructor

		internal SmsLoginViewModel( IImageCaptchaService imageCaptchaService )
		{
			ImageCaptchaService = imageCaptchaService;
			SendSmsCommand = new DelegateCommand( async _ => await SendSmsCaptcha() );
			LoginCommand = new DelegateCommand( async _ => await Login() );

			// Infinite due time and period keep the timer idle until StartCooling. Its callbacks
			// run on thread-pool threads, so the cooling properties change off the UI thread.
			CoolingTimer = new Timer( _ => { RefreshCoolingState(); }, null, Timeout.Infinite, Timeout.Infinite );
			// The first tick picks up any cooldown left over from an earlier send.
			StartCooling();
		}

		#endregion

		#region Disposable

		public void Dispose()
		{
			StopCooling();
			CoolingTimer?.Dispose();
		}

		#endregion

		#region Internal members

		/// <summary>
		/// Accepts text only when StringValidator validates it as StringType.Number.
		/// </summary>
		public class NumberOnlyTextBoxInputValidator : ContainerObject, ITextBoxInputValidator
		{
			private IStringValidator StringValidator
			{
				get { return Container.GetService<IStringValidator>(); }
			}

			public bool Validate( string text )
			{
				return StringValidator.Validate( StringType.Number, text );
			}
		}

		public ITextBoxInputValidator InputValidator { get; } = new NumberOnlyTextBoxInputValidator();

		#endregion

		#region Commands

		public bool CanSendSmsCaptcha
		{
			// True once the cooldown has reached zero. SendSmsCaptcha checks this before asking
			// for an image captcha.
			get { return RemainingCoolingSeconds <= 0; }
		}

		public ICommand LoginCommand { get; }

		public ICommand SendSmsCommand { get; }

		#endregion

		#region Properties

		private string _mobile;

		public string Mobile
		{
			get { return _mobile; }
			set
			{
				_mobile = value;
				OnPropertyChanged();
				HideError();
			}
		}

		private bool _isMobileValid = true;

		public bool IsMobileValid
		{
			get { return _isMobileValid; }
			set
			{
				_isMobileValid = value;
				OnPropertyChanged();
			}
		}

		private int _remainingCoolingSeconds;

		public int RemainingCoolingSeconds
		{
			get { return _remainingCoolingSeconds; }
			set
			{
				_remainingCoolingSeconds = value;
				// Only exactly zero stops the timer. RefreshCoolingStateAsync clamps negative
				// spans to 0, so the timer stops when the cooldown runs out or cannot be read.
				if ( value == 0 )
				{
					StopCooling();
				}
				OnPropertyChanged();
				// SendSmsCaptchaButtonText is computed from this value, so its change is raised
				// here as well.
				OnPropertyChanged( nameof( SendSmsCaptchaButtonText ) );
			}
		}

		public string SendSmsCaptchaButtonText
		{
			// For example, 45 remaining seconds gives "45秒后重试", and 0 gives the plain send
			// caption.
			get { return RemainingCoolingSeconds <= 0 ? "获取短信验证码" : $"{RemainingCoolingSeconds}秒后重试"; }
		}

		private bool _licenseAgreed = true;

		public bool LicenseAgreed
		{
			get { return _licenseAgreed; }
			set
			{
				_licenseAgreed = value;
				OnPropertyChanged();
			}
		}

		private string _smsCaptcha;

		public string SmsCaptcha
		{
			get { return _smsCaptcha; }
			set
			{
				_smsCaptcha = value;
				OnPropertyChanged();
				HideError();
			}
		}

		private Timer CoolingTimer { get; }

		private IImageCaptchaService ImageCaptchaService { get; }

		#endregion

		#region Public methods

		public override void Refresh( bool force = true )
		{
			// Ignores force and restarts the timer, which re-reads the cooldown at once and then
			// every second until it reaches zero.
			StartCooling();
		}

		#endregion

		#region Methods

		private async Task Login()
		{
			try
			{
				HideError();

				if ( !LicenseAgreed )
				{
					ShowError( "请勾选“同意《构件坞服务协议》”后重试" );
					return;
				}

				// RefreshIsMobileValid shows its own error message, so the check that follows
				// returns without calling ShowError.
				RefreshIsMobileValid();

				if ( !IsMobileValid )
				{
					return;
				}

				if ( string.IsNullOrWhiteSpace( SmsCaptcha ) )
				{
					ShowError( "短信验证码不能为空" );
					return;
				}

				LoginButtonText = "登  录  中";

				var signInResult = await UserService.SignIn( new SmsSignInEntity( Mobile, SmsCaptcha ) );

				LoginButtonText = DefaultLoginButtonText;

				if ( signInResult.Result == Result.Failure )
				{
					var translateResult = await Translate( signInResult.Reason );
					// The fallback text here is "验证码错误", not the generic message the other login
					// models use.
					ShowError( translateResult.Result == Result.Success ? translateResult.Data : "验证码错误" );
					return;
				}

				Mobile = string.Empty;
				SmsCaptcha = string.Empty;
			}
			catch ( Exception e )
			{
				Error( e );
			}
		}

		/// <summary>
		/// A timer callback cannot be awaited, so this async void wrapper starts the refresh and
		/// catches anything it throws.
		/// </summary>
		private async void RefreshCoolingState()
		{
			try
			{
				await RefreshCoolingStateAsync();
			}
			catch ( Exception e )
			{
				Error( e );
			}
		}

		private async Task RefreshCoolingStateAsync()
		{
			try
			{
				var coolingTimeResult = await UserService.GetSmsCaptchaCoolingTime();

				var lastSendTimeResult = await UserService.GetLastSmsSentTime();

				if ( coolingTimeResult.Result == Result.Success && lastSendTimeResult.Result == Result.Success )
				{
					// The remaining time is the cooldown length minus the time since the last
					// send. For example, a 60 s cooldown with a send 20 s ago leaves 40 s, and a
					// send 75 s ago gives -15 s, which becomes 0. The int cast truncates, so 39.7
					// s becomes 39.
					var timeSpan = coolingTimeResult.Data - ( DateTime.Now - lastSendTimeResult.Data );

					Debug( timeSpan );

					RemainingCoolingSeconds = timeSpan > TimeSpan.Zero ? ( int )timeSpan.TotalSeconds : 0;
				}
				else
				{
					// If either call fails, the count drops to 0, which stops the timer and allows
					// sending.
					RemainingCoolingSeconds = 0;
				}
			}
			catch ( Exception e )
			{
				Error( e );
			}
		}

		private void RefreshIsMobileValid()
		{
			// An empty number is checked before its format, so each case gets its own message.
			if ( string.IsNullOrWhiteSpace( Mobile ) )
			{
				ShowError( "手机号不能为空" );
				IsMobileValid = false;
			}
			else if ( !StringValidator.Validate( StringType.Mobile, Mobile ) )
			{
				ShowError( "手机号不符合规则" );
				IsMobileValid = false;
			}
			else
			{
				IsMobileValid = true;
			}
		}

		private async Task SendSmsCaptcha()
		{
			HideError();

			RefreshIsMobileValid();

			// A cooldown in progress returns silently. Mobile-number errors have already been
			// shown by RefreshIsMobileValid.
			if ( !IsMobileValid || !CanSendSmsCaptcha )
				return;

			var imageCaptcha = await ImageCaptchaService.GetImageCaptcha();

			// A blank result means the image prompt was cancelled or failed, so no SMS is
			// requested.
			if ( string.IsNullOrWhiteSpace( imageCaptcha ) )
				return;

			try
			{
				await UserService.SendSmsCaptcha( Mobile, imageCaptcha );
				// Cooling restarts whenever the call returns without throwing, and the next tick
				// reads the actual cooldown from the service.
				StartCooling();
			}
			catch ( Exception e )
			{
				Error( e );
			}
		}

		private void StartCooling()
		{
			// A due time of zero runs a tick immediately, then one every second.
			CoolingTimer.Change( TimeSpan.Zero, TimeSpan.FromSeconds( 1 ) );
		}

		private void StopCooling()
		{
			CoolingTimer.Change( Timeout.Infinite, Timeout.Infinite );
		}

		#endregion
	}
}
