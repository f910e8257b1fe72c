using Braletor.Goujianwu.Core.Entities.Authentication;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Events;
using System;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    /// <summary>
    /// Handles sign-in, sign-out and single sign-on, and announces user status changes.
    /// </summary>
    public interface IUserService
    {
        /// <summary>
        /// Sign-in and sign-out events carry the previous and new user id as a change pair.
        /// </summary>
        event EventHandler<GeneralChangedEventArgs<EntityId>> UserSignedIn;

        event EventHandler<GeneralChangedEventArgs<EntityId>> UserSignedOut;

        event EventHandler<GeneralEventArgs<UserStatus>> UserStatusChanged;

        /// <summary>
        /// The picture of an image captcha, as image file bytes.
        /// </summary>
        Task<ResultWrapper<byte[]>> GetImageCaptcha();

        Task<ResultWrapper<DateTime>> GetLastSmsSentTime();

        /// <summary>
        /// How long after one SMS captcha the next can be sent.
        /// </summary>
        Task<ResultWrapper<TimeSpan>> GetSmsCaptchaCoolingTime();

        Task<ResultWrapper<UserEntity>> GetUser();

        Task<ResultWrapper<bool>> IsUserLoggedIn();

        /// <summary>
        /// Sends an SMS captcha to the mobile number; imageCaptcha is the answer to the image
        /// captcha shown before.
        /// </summary>
        Task<ResultWrapper> SendSmsCaptcha(string mobile, string imageCaptcha);

        Task<ResultWrapper<UserEntity>> SignIn(SignInEntity signin);

        /// <summary>
        /// Signs in with a mobile number and the SMS captcha sent to it.
        /// </summary>
        Task<ResultWrapper<UserEntity>> SignIn(SmsSignInEntity signin);

        Task<ResultWrapper<UserEntity>> SignInToEnterpriseSpace(SignInEntity signin);

        Task<ResultWrapper> SignOut();

        /// <summary>
        /// Takes a url and returns a string result wrapped with any failure.
        /// </summary>
        Task<ResultWrapper<string>> SingleSignOn(string url);

        /// <summary>
        /// Registers a callback that receives the user entity.
        /// </summary>
        void RegisterHandler(Action<UserEntity> handler);

        Task<ResultWrapper<bool>> ValidateImageCaptcha(string imageCaptcha);
    }
}
