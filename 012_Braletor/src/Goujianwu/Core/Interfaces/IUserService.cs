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

        Task<ResultWrapper<UserEntity>> GetUser();

        Task<ResultWrapper<UserEntity>> SignIn(SignInEntity signin);

        Task<ResultWrapper> SignOut();

        /// <summary>
        /// Takes a url and returns a string result wrapped with any failure.
        /// </summary>
        Task<ResultWrapper<string>> SingleSignOn(string url);

        /// <summary>
        /// Registers a callback that receives the user entity.
        /// </summary>
        void RegisterHandler(Action<UserEntity> handler);
    }
}
