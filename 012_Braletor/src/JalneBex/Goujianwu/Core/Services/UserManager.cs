/*
 * Tracks the logged-in user in one shared instance and raises events when the user changes.
 * Setting User to a value with the same SessionId does nothing. A new non-null user raises
 * UserLoggedIn and then UserStatusChanged, and setting null raises UserLoggedOut and then
 * UserStatusChanged.
 */
using System;
using Braletor.JalneBex.Goujianwu.Core.Entities.Business;

namespace Braletor.JalneBex.Goujianwu.Core.Services
{
    public class UserManager
    {
        private UserEntity _user;
        private bool _validated;
        static UserManager()
        {
            Manager = new UserManager();
        }

        private UserManager()
        {
        }

        public bool HasLoggedIn => User != null;

        public static UserManager Manager { get; }

        public UserEntity User
        {
            get => _user;
            set
            {
                // Two nulls compare equal, so clearing a user that is already empty raises
                // nothing, and two different users with the same SessionId count as the same user.
                if (_user?.SessionId == value?.SessionId)
                {
                    return;
                }

                _user = value;

                if (_user != null)
                {
                    // The events fire before _validated is set, so handlers still see the old
                    // value of the flag.
                    OnUserLoggedIn();
                    _validated = true;
                    return;
                }
                _validated = false;
                OnUserLoggedOut();
            }
        }

        public event EventHandler UserLoggedIn;
        public event EventHandler UserLoggedOut;
        public event EventHandler UserStatusChanged;

        private void OnUserLoggedIn()
        {
            UserLoggedIn?.Invoke(this, EventArgs.Empty);
            UserStatusChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnUserLoggedOut()
        {
            UserLoggedOut?.Invoke(this, EventArgs.Empty);
            UserStatusChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
