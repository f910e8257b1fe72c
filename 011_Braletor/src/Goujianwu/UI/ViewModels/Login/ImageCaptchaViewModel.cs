/*
 * Exposes an image-captcha prompt as an awaitable request. GetImageCaptcha clears the input,
 * creates a TaskCompletionSource, and loads a fresh picture. It then waits until CancelCommand
 * completes the request with an empty string, or until ValidateImageCaptchaCommand completes it
 * with text the service accepts. Rejected text leaves the request pending, so the user can retype
 * or reload the picture. All commands share the single Tcs, so a new request replaces the pending
 * one.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.ViewModels.Login
{
	public class ImageCaptchaViewModel : BaseViewModel, IImageCaptchaService
	{
		private TaskCompletionSource<string> Tcs { get; set; }

		#region Constructor

		public ImageCaptchaViewModel()
		{
			// Requires GetImageCaptcha to have created Tcs first. TrySetResult makes a second
			// completion, such as cancel after success, do nothing.
			CancelCommand = new DelegateCommand( _ => { Tcs.TrySetResult( string.Empty ); } );
			ValidateImageCaptchaCommand = new DelegateCommand( async _ =>
			{
				await ValidateImageCaptcha();

				// The request completes only when validation marks the text valid. Blank or
				// rejected text keeps the awaiting caller waiting.
				if ( IsImageCaptchaValid )
				{
					Tcs.TrySetResult( ImageCaptchaText );
				}
			} );
			ReloadImageCaptchaSourceCommand = new DelegateCommand( async _ => await RefreshImageCaptchaSource() );
		}

		#endregion

		#region Public methods

		public async Task<string> GetImageCaptcha()
		{
			try
			{
				// The input is cleared before the completion source is created, so a stale answer
				// cannot complete the new request; the source exists while the new picture loads.
				ImageCaptchaText = string.Empty;
				Tcs = new TaskCompletionSource<string>();
				await RefreshStates();
				// This await finishes only through CancelCommand or ValidateImageCaptchaCommand.
				return await Tcs.Task;
			}
			catch ( Exception e )
			{
				Error( e );
				return string.Empty;
			}
		}

		/// <summary>
		/// With force false nothing happens. As an async void method it returns before the picture
		/// is reloaded.
		/// </summary>
		public override async void Refresh( bool force = true )
		{
			if ( force )
			{
				await RefreshStates();
			}
		}

		#endregion

		#region Commands

		public ICommand CancelCommand { get; }

		public ICommand ValidateImageCaptchaCommand { get; }

		public ICommand ReloadImageCaptchaSourceCommand { get; }

		#endregion

		#region Properties

		private bool _canValidateImageCaptcha;

		public bool CanValidateImageCaptcha
		{
			get { return _canValidateImageCaptcha; }
			private set
			{
				_canValidateImageCaptcha = value;
				OnPropertyChanged();
			}
		}

		private ImageSource _imageCaptchaSource;

		public ImageSource ImageCaptchaSource
		{
			get { return _imageCaptchaSource; }
			private set
			{
				_imageCaptchaSource = value;
				OnPropertyChanged();
			}
		}

		private string _imageCaptchaText;

		public string ImageCaptchaText
		{
			get { return _imageCaptchaText; }
			set
			{
				_imageCaptchaText = value;
				// Every write, including clearing, resets validity to true, so an invalid marker
				// disappears as soon as the text changes.
				IsImageCaptchaValid = true;
				OnPropertyChanged();
				RefreshCanValidateImageCaptcha();
			}
		}

		private bool _isImageCaptchaValid = true;

		public bool IsImageCaptchaValid
		{
			get { return _isImageCaptchaValid; }
			private set
			{
				_isImageCaptchaValid = value;
				OnPropertyChanged();
			}
		}

		private IUserService UserService
		{
			get { return Container.GetService<IUserService>(); }
		}

		#endregion

		#region Methods

		private async Task RefreshImageCaptchaSource()
		{
			try
			{
				var result = await UserService.GetImageCaptcha();
				if ( result.Result == Result.Success )
				{
					// The picture is replaced only on Success. A failed fetch keeps whatever
					// picture was shown before.
					ImageCaptchaSource = result.Data.AsImageSource( 96, 96 );
				}
			}
			catch ( Exception e )
			{
				Error( e );
			}
		}

		private async Task RefreshStates()
		{
			try
			{
				await RefreshImageCaptchaSource();
				// Clears the text after the picture loads, so anything typed during the load is
				// dropped along with the old answer.
				ImageCaptchaText = string.Empty;
			}
			catch ( Exception e )
			{
				Error( e );
			}
		}

		private void RefreshCanValidateImageCaptcha()
		{
			CanValidateImageCaptcha = !string.IsNullOrWhiteSpace( ImageCaptchaText );
		}

		private async Task ValidateImageCaptcha()
		{
			try
			{
				// Blank text is marked invalid without calling the service.
				if ( string.IsNullOrWhiteSpace( ImageCaptchaText ) )
				{
					IsImageCaptchaValid = false;
					return;
				}

				var result = await UserService.ValidateImageCaptcha( ImageCaptchaText );
				// Valid only when the call succeeds and its Data is true. A failed call counts as
				// a rejection.
				IsImageCaptchaValid = result.Result == Result.Success && result.Data;
			}
			catch ( Exception e )
			{
				Error( e );
			}
		}

		#endregion
	}
}
