/*
 * One shared instance, created in the static constructor, holds the current user and raises events
 * when that user changes. Setting User to a value with a different SessionId raises UserLoggedIn
 * or UserLoggedOut, then UserStatusChanged. GetUserAsync validates through GoujianwuServices until
 * validation succeeds, then returns the stored user.
 */
using System;
using System.Threading.Tasks;
using Braletor.JalneBex.Goujianwu.Services.Entities.Response;
namespace Braletor.JalneBex.Goujianwu.Services.User
{
    public class UserManager
    {
        public event EventHandler UserLoggedIn;
        public event EventHandler UserLoggedOut;
        public event EventHandler UserStatusChanged;
        private void OnUserLoggedIn()
        {
            if (UserLoggedIn != null) UserLoggedIn(this, EventArgs.Empty);
            if (UserStatusChanged != null) UserStatusChanged(this, EventArgs.Empty);
        }
        private void OnUserLoggedOut()
        {
            if (UserLoggedOut != null) UserLoggedOut(this, EventArgs.Empty);
            if (UserStatusChanged != null) UserStatusChanged(this, EventArgs.Empty);
        }
        private UserManager() { }
        static UserManager() { Manager = new UserManager(); }
        public static UserManager Manager { get; private set; }

        public bool HasLoggedIn { get { return User != null; } }
        private bool _validated;
        private UserEntity _user;
        public UserEntity User
        {
            get { return _user; }
            set
            {
                // Only session ids are compared. Replacing null with a user whose SessionId is
                // null, or a user with another object of the same SessionId, changes nothing and
                // raises no event.
                if (_user?.SessionId == value?.SessionId) return;
                _user = value;
                if (_user != null)
                {
                    OnUserLoggedIn();
                    _validated = true;
                }
                else
                {
                    _validated = false;
                    OnUserLoggedOut();
                }
            }
        }

        public Task<UserEntity> GetUserAsync()
        {
            if (!_validated) return GoujianwuServices.Services.ValidateAsync().ContinueWith(result =>
            {
                // If the validation task faulted, reading Result below throws and the continuation
                // faults, leaving _validated false so the next call validates again.
                var user = result.Result;
                // Set before User, because the setter's logout branch clears it. If validation
                // returns null while no user is held, the setter returns early, _validated stays
                // true, and later calls return null without validating.
                _validated = true;
                User = user;
                return User;
            });
            // Already validated: a new task returns the stored user, which may be null.
            return Task<UserEntity>.Factory.StartNew(obj => obj as UserEntity, _user);
        }
    }
}
