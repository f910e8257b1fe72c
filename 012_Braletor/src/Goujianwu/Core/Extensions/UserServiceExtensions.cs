using System;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Extensions
{
    public static class UserServiceExtensions
    {
        /// <summary>
        /// Runs resolved when a user is signed in, rejected otherwise. Async void, so the
        /// callbacks run after GetUser completes, not before this returns.
        /// </summary>
        public static async void EnsureLoggedIn(this IUserService service, Action resolved, Action rejected = null)
        {
            // GetUser succeeds only for a signed-in user.
            var user = await service.GetUser();
            if (user.Result == Result.Success)
            {
                resolved?.Invoke();
                return;
            }

            rejected?.Invoke();
        }
    }
}
