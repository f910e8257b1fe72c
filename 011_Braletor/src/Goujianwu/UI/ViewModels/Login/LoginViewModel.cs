/*
 * Hosts the password, SMS and image-captcha view models, each created lazily on first access. It
 * also serves as the IImageCaptchaService handed to the SMS view model. GetImageCaptcha shows the
 * captcha input, awaits the captcha view model, and then hides the input. Refresh forwards to the
 * SMS and password models. Dispose touches only an SMS model that was already created.
 */
using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Views.Login;

namespace Braletor.Goujianwu.UI.ViewModels.Login
{
	[TargetView( typeof( LoginView ) )]
	internal class LoginViewModel : BaseViewModel, IImageCaptchaService, IDisposable
	{
		#region Init

		private PasswordLoginViewModel _passwordLoginViewModel;

		public PasswordLoginViewModel PasswordLoginViewModel =>
			_passwordLoginViewModel ?? ( _passwordLoginViewModel = new PasswordLoginViewModel() );

		private SmsLoginViewModel _smsLoginViewModel;

		public SmsLoginViewModel SmsLoginViewModel =>
			_smsLoginViewModel ?? ( _smsLoginViewModel = new SmsLoginViewModel( this ) );

		private ImageCaptchaViewModel _imageCaptchaViewModel;

		public ImageCaptchaViewModel ImageCaptchaViewModel =>
			_imageCaptchaViewModel ?? ( _imageCaptchaViewModel = new ImageCaptchaViewModel() );

		#endregion

		#region Properties

		private bool _showImageCaptchaInput;

		public bool ShowImageCaptchaInput
		{
			get { return _showImageCaptchaInput; }
			set
			{
				_showImageCaptchaInput = value;
				OnPropertyChanged();
			}
		}

		#endregion

		#region Methods

		public override void Refresh( bool force = true )
		{
			SmsLoginViewModel.Refresh( force );
			PasswordLoginViewModel.Refresh( force );
		}

		public async Task<string> GetImageCaptcha()
		{
			ShowImageCaptchaInput = true;

			var result = await ImageCaptchaViewModel.GetImageCaptcha();

			// ImageCaptchaViewModel.GetImageCaptcha catches its own exceptions and returns an
			// empty string, so the input is hidden again after an error as well.
			ShowImageCaptchaInput = false;

			return result;
		}

		#endregion

		#region Implementation of IDisposable

		public void Dispose()
		{
			// Uses the field rather than the property, so Dispose never creates an SMS model just
			// to dispose it.
			_smsLoginViewModel?.Dispose();
		}

		#endregion
	}
}
