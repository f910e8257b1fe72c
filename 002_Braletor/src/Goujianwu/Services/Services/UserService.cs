/*
 * Manages the current user over the "account" rest service: password and SMS sign-in, sign-out,
 * single sign-on, image and SMS captchas, and the cached user. Results are built inside
 * SpecifyTime, and most calls catch their exceptions and return a failed wrapper carrying the
 * service error code or the message. The User property is the shared state. Each assignment that
 * changes it runs OnUserChanged, which calls the registered handlers and raises the sign events
 * according to user type. Signing in stores the returned auth code, clears the token, then fetches
 * the user, which sets User.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Entities.Authentication;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Upload;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Services.Exceptions;
using Braletor.Goujianwu.Services.Interfaces;
using Braletor.Goujianwu.Services.Requests.Authorization;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Threading;
using DomainSignInEntity = Braletor.Goujianwu.Core.Entities.Domain.SignInEntity;

namespace Braletor.Goujianwu.Services.Services
{
    internal class UserService : HttpService, IUserService
    {
        #region Constructors

        /// <summary>
        /// The base constructor picks the rest service registered under the key "account" and the
        /// container's response handler.
        /// </summary>
        public UserService() : base("account", null)
        {
        }

        #endregion

        #region Properties

        private IAuthorizationService _authorizationService;
        private IAuthorizationService AuthorizationService
        {
            get { return _authorizationService ?? (_authorizationService = Container.GetService<IAuthorizationService>()); }
        }

        private ICredentialManager _credentialManager;
        private ICredentialManager CredentialManager
        {
            get { return _credentialManager ?? (_credentialManager = Container.GetService<ICredentialManager>()); }
        }

        /// <summary>
        /// Handlers are called in the order they were added; adding the same handler twice calls it
        /// twice.
        /// </summary>
        private List<Action<UserEntity>> _handlers;
        private List<Action<UserEntity>> Handlers
        {
            get { return _handlers ?? (_handlers = new List<Action<UserEntity>>()); }
        }

        private IConverter<RequestSignInEntity, DomainSignInEntity> _signInConverter;
        private IConverter<RequestSignInEntity, DomainSignInEntity> SignInConverter
        {
            get { return _signInConverter ?? (_signInConverter = Container.GetService<IConverter<RequestSignInEntity, DomainSignInEntity>>()); }
        }

        private IUploadService _uploadService;
        private IUploadService UploadService
        {
            get { return _uploadService ?? (_uploadService = Container.GetService<IUploadService>()); }
        }

        private UserEntity _user;
        private UserEntity User
        {
            get { return _user; }
            // Notifies only when the new value differs by == from the previous one, so assigning
            // the same user again, or null over null, raises nothing.
            set
            {
                var u = _user;
                _user = value;
                if (u == _user)
                {
                    return;
                }

                OnUserChanged(_user, u);
            }
        }

        private IConverter<ResponseUserEntity, UserEntity> _userConverter;
        private IConverter<ResponseUserEntity, UserEntity> UserConverter
        {
            get { return _userConverter ?? (_userConverter = Container.GetService<IConverter<ResponseUserEntity, UserEntity>>()); }
        }

        /// <summary>
        /// A single-slot lock, so concurrent GetUser calls fetch the user from the server only
        /// once.
        /// </summary>
        private SemaphoreSlim Semaphore { get; } = new SemaphoreSlim(1, 1);

        private IEnterpriseSpaceService _enterpriseSpaceService;
        private IEnterpriseSpaceService EnterpriseSpaceService
        {
            get { return _enterpriseSpaceService ?? (_enterpriseSpaceService = Container.GetService<IEnterpriseSpaceService>()); }
        }

        /// <summary>
        /// When the last SMS captcha was sent from this client, and how long the server said to wait
        /// before the next; both stay null until one is sent.
        /// </summary>
        private DateTime? LastSmsSentTime { get; set; }

        private TimeSpan? SmsCaptchaCoolingTime { get; set; }

        #endregion

        #region Public methods

        #region IUserService

        public async Task<ResultWrapper<UserEntity>> GetUser()
        {
            return await SpecifyTime(async () =>
            {
                // Fast path without the lock when a user is already cached.
                if (null != User)
                {
                    return ResultWrapper<UserEntity>.CreateByBoolean(null != User, User);
                }

                try
                {
                    using (await Semaphore.LockAsync())
                    {
                        // Checked again under the lock, because another caller may have loaded the
                        // user while this one waited.
                        if (null == User)
                        {
                            return await InnerGetUser().ConfigureAwait(false);
                        }

                        return ResultWrapper<UserEntity>.CreateByBoolean(null != User, User);
                    }
                }
                catch (Exception e)
                {
                    Error(e);
                    return ResultWrapper<UserEntity>.CreateByBoolean(false, null, e.Message);
                }
            });
        }

        public async Task<ResultWrapper<byte[]>> GetImageCaptcha()
        {
            return await SpecifyTime(async () =>
            {
                try
                {
                    var image = await FetchAsync<byte[]>(new ImageCaptchaRequestData()).ConfigureAwait(false);
                    // A null or empty image counts as failure even though the call returned.
                    return ResultWrapper<byte[]>.CreateByBoolean(image != null && image.Length > 0, image);
                }
                catch (Exception e)
                {
                    Error(e);
                    return ResultWrapper<byte[]>.CreateByBoolean(false, null, e.Message);
                }
            });
        }

        /// <summary>
        /// Fails while no SMS captcha has been sent from this client.
        /// </summary>
        public Task<ResultWrapper<DateTime>> GetLastSmsSentTime()
        {
            var sent = LastSmsSentTime;
            // If no SMS has been sent, the result fails and carries default(DateTime).
            return Task.FromResult(ResultWrapper<DateTime>.CreateByBoolean(sent.HasValue, sent ?? default(DateTime)));
        }

        /// <summary>
        /// The wait the server gave with the last SMS captcha; fails while none has been sent.
        /// </summary>
        public Task<ResultWrapper<TimeSpan>> GetSmsCaptchaCoolingTime()
        {
            var cooling = SmsCaptchaCoolingTime;
            return Task.FromResult(ResultWrapper<TimeSpan>.CreateByBoolean(cooling.HasValue, cooling ?? TimeSpan.Zero));
        }

        /// <summary>
        /// True when the current user is a signed-in (registered) user rather than this machine's
        /// virtual user.
        /// </summary>
        public async Task<ResultWrapper<bool>> IsUserLoggedIn()
        {
            var user = await GetUser().ConfigureAwait(false);
            // Example: a fetched Individual user gives a successful result whose data is false; a
            // failed fetch gives a failed result with false and the fetch's reason.
            return ResultWrapper<bool>.CreateByBoolean(user.Result == Result.Success,
                user.Result == Result.Success && user.Data.UserType == UserType.Group, user.Reason);
        }

        public void RegisterHandler(Action<UserEntity> handler)
        {
            Handlers.Add(handler);
        }

        /// <summary>
        /// The domain sign-in entity is converted back to the request form inside the factory, so a
        /// conversion error is caught by the shared sign-in steps.
        /// </summary>
        public Task<ResultWrapper<UserEntity>> SignIn(DomainSignInEntity signin) =>
            SignIn(() => new SignInRequestData
            {
                SignIn = SignInConverter.ConvertBack(signin)
            });

        /// <summary>
        /// The same steps as the password sign-in, with the mobile number and its SMS captcha.
        /// </summary>
        public Task<ResultWrapper<UserEntity>> SignIn(SmsSignInEntity signin) =>
            SignIn(() => new SmsSignInRequestData
            {
                Mobile = signin?.Mobile,
                SmsCaptcha = signin?.SmsCaptcha
            });

        /// <summary>
        /// The sign-in steps shared by the password and the SMS sign-in; the request is made inside the
        /// guarded steps, so a failure to build it fails the sign-in too.
        /// </summary>
        private async Task<ResultWrapper<UserEntity>> SignIn(Func<Braletor.Goujianwu.Tools.Rest.RequestData> createRequest)
        {
            // Sign-in is refused with "file.uploading" while any upload is in progress; this check
            // is outside the try, so an exception from it reaches the caller.
            var uploads = await UploadService.GetUploads(UploadStatus.Uploading);
            if (uploads.Any())
            {
                return ResultWrapper<UserEntity>.CreateByBoolean(false, null, "file.uploading");
            }

            return await SpecifyTime(async () =>
            {
                try
                {
                    var request = createRequest();
                    var authcode = await FetchAsync<string>(request).ConfigureAwait(false);

                    // The token is cleared only after the new auth code is stored, and the user is
                    // fetched only after both steps succeed.
                    var result = (await CredentialManager.SetAuthCode(authcode)).Result;
                    if (result == Result.Succeeded)
                    {
                        result = (await AuthorizationService.ClearToken()).Result;
                    }

                    if (result == Result.Succeeded)
                    {
                        var user = await InnerGetUser().ConfigureAwait(false);
                        if (user.Result == Result.Succeeded)
                        {
                            // InnerGetUser has already assigned User, so this assigns the same
                            // object and the setter raises no second notification.
                            User = user.Data;
                        }
                    }
                }
                catch (GoujianwuServiceException e)
                {
                    Error(e);
                    return ResultWrapper<UserEntity>.CreateByBoolean(false, null, e.Code);
                }
                catch (Exception e)
                {
                    Error(e);
                    return ResultWrapper<UserEntity>.CreateByBoolean(false, null, e.Message);
                }

                // The outcome is read from User, so only a Group user gives success; an Individual
                // user gives a failed result even after every step succeeded.
                return ResultWrapper<UserEntity>.CreateByBoolean(null != User && User.UserType == UserType.Group, User);
            });
        }

        /// <summary>
        /// Signs in as SignIn does, then asks for the user's enterprise space. A user without one is
        /// signed out again and the result fails with the code "enterprise.space.absent".
        /// </summary>
        public async Task<ResultWrapper<UserEntity>> SignInToEnterpriseSpace(DomainSignInEntity signin)
        {
            var signInResult = await SignIn(signin).ConfigureAwait(false);
            if (signInResult.Result != Result.Success)
            {
                return signInResult;
            }

            try
            {
                // A null user id is passed on as null; the space counts as present only when its
                // id reports IsValid as true.
                var enterpriseResult = await EnterpriseSpaceService.GetEnterpriseSpaceInfoByUserId(signInResult.Data.Id?.ToString()).ConfigureAwait(false);
                if (enterpriseResult.Result == Result.Success && enterpriseResult.Data?.EnterpriseSpaceId?.IsValid == true)
                {
                    return signInResult;
                }
            }
            catch (Exception e)
            {
                // A failed lookup is logged and handled like a missing space, so the user is
                // signed out.
                Error(e);
            }

            await SignOut().ConfigureAwait(false);
            return ResultWrapper<UserEntity>.CreateByBoolean(false, null, "enterprise.space.absent");
        }

        public async Task<ResultWrapper> SendSmsCaptcha(string mobile, string imageCaptcha)
        {
            return await SpecifyTime(async () =>
            {
                try
                {
                    var request = new SmsCaptchaRequestData
                    {
                        Mobile = mobile,
                        ImageCaptcha = imageCaptcha
                    };
                    // The server answers with the cooling time in seconds; for example, 60 becomes
                    // a TimeSpan of one minute. The send time is this machine's clock when the
                    // answer arrived.
                    var coolingSeconds = await FetchAsync<int>(request).ConfigureAwait(false);
                    LastSmsSentTime = DateTime.Now;
                    SmsCaptchaCoolingTime = TimeSpan.FromSeconds(coolingSeconds);
                    return ResultWrapper.CreateByBoolean(true, "");
                }
                catch (GoujianwuServiceException e)
                {
                    Error(e);
                    // Service errors return their code as the reason; other exceptions return
                    // their message.
                    return ResultWrapper.CreateByBoolean(false, e.Code);
                }
                catch (Exception e)
                {
                    Error(e);
                    return ResultWrapper.CreateByBoolean(false, e.Message);
                }
            });
        }

        public async Task<ResultWrapper> SignOut()
        {
            return await SpecifyTime(async () =>
            {
                try
                {
                    var request = new SignOutRequestData();
                    // Local state is cleared only after the server accepts the sign-out; if the
                    // request throws, the auth code, token and User are kept.
                    await ThrowAsync(request).ConfigureAwait(false);
                    await CredentialManager.ClearAuthCode().ConfigureAwait(false);
                    await AuthorizationService.ClearToken().ConfigureAwait(false);
                    // Setting null raises no events, because OnUserChanged returns early for a
                    // null user.
                    User = null;
                    return ResultWrapper.CreateByBoolean(true, "");
                }
                catch (Exception e)
                {
                    Error(e);
                    return ResultWrapper.CreateByBoolean(false, e.Message);
                }
            });
        }

        public async Task<ResultWrapper<string>> SingleSignOn(string url)
        {
            return await SpecifyTime(async () =>
            {
                try
                {
                    var request = new SingleSignOnRequestData { Url = url };
                    var result = await FetchAsync<string>(request).ConfigureAwait(false);
                    // An empty or whitespace answer counts as failure.
                    return ResultWrapper<string>.CreateByBoolean(!string.IsNullOrWhiteSpace(result), result);
                }
                catch (Exception e)
                {
                    Error(e);
                    return ResultWrapper<string>.CreateByBoolean(false, "", e.Message);
                }
            });
        }
        
        public async Task<ResultWrapper<bool>> ValidateImageCaptcha(string imageCaptcha)
        {
            return await SpecifyTime(async () =>
            {
                try
                {
                    var request = new ImageCaptchaValidationRequestData { ImageCaptcha = imageCaptcha };
                    var valid = await FetchAsync<bool>(request).ConfigureAwait(false);
                    // Success here means the check ran, and the data says whether the captcha was
                    // right; a wrong captcha gives a successful result with false.
                    return ResultWrapper<bool>.CreateByBoolean(true, valid);
                }
                catch (Exception e)
                {
                    Error(e);
                    return ResultWrapper<bool>.CreateByBoolean(false, false, e.Message);
                }
            });
        }

        #endregion

        /// <summary>
        /// Both sign events carry the new user id and the previous one.
        /// </summary>
        public event EventHandler<Tools.Events.GeneralChangedEventArgs<EntityId>>
            UserSignedIn;
            
        public event EventHandler<Tools.Events.GeneralChangedEventArgs<EntityId>>
            UserSignedOut;
            
        public event EventHandler<Tools.Events.GeneralEventArgs<UserStatus>>
            UserStatusChanged;

        #endregion

        #region Private methods

        private async Task<ResultWrapper<UserEntity>> InnerGetUser()
        {
            return await SpecifyTime(async () =>
            {
                try
                {
                    var request = new UserRequestData();
                    var result = await FetchAsync<ResponseUserEntity>(request).ConfigureAwait(false);
                    // Assigning User here triggers OnUserChanged; if the fetch throws, User is
                    // left as it was.
                    User = UserConverter.Convert(result);
                    return ResultWrapper<UserEntity>.CreateByBoolean(null != User, User);
                }
                catch (Exception e)
                {
                    Error(e);
                    return ResultWrapper<UserEntity>.CreateByBoolean(false, null, e.Message);
                }
            });
        }

        private void OnUserChanged(UserEntity newUser, UserEntity oldUser)
        {
            try
            {
                // Clearing the user raises nothing, so sign-out is not announced through these
                // events.
                if (null == User)
                {
                    return;
                }

                // A handler that throws stops the later handlers and the events; the exception is
                // logged.
                Handlers.ForEach(handler => handler?.Invoke(User));
                // Group users count as signed in and Individual users as signed out; a user of any
                // other type only reaches the handlers.
                if (User.UserType == UserType.Group)
                {
                    UserSignedIn?.Invoke(this,
                        new Tools.Events.GeneralChangedEventArgs<EntityId>(newUser?.Id, oldUser?.Id));
                    UserStatusChanged?.Invoke(this,
                        new Tools.Events.GeneralEventArgs<UserStatus>(UserStatus.SignedIn));
                }
                else if (User.UserType == UserType.Individual)
                {
                    UserSignedOut?.Invoke(this,
                        new Tools.Events.GeneralChangedEventArgs<EntityId>(newUser?.Id, oldUser?.Id));
                    UserStatusChanged?.Invoke(this,
                        new Tools.Events.GeneralEventArgs<UserStatus>(UserStatus.SignedOut));
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        #endregion
    }
}
