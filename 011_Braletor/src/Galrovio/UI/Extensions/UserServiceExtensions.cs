/*
 * Fetches the current user through IUserService and calls exactly one of two callbacks: resolved
 * when the lookup succeeds and the type is Visitor, or rejected on a failed lookup or any other
 * type. The second overload passes the user entity to either callback. The third wraps the first
 * and turns rejection into an error notice.
 */
using System;
using Braletor.Goujianwu.Core.Entities.Authentication;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Galrovio.UI.Extensions
{
    public static class UserServiceExtensions
    {
        /// <summary>
        /// Because this is async void, callers cannot await it, and callbacks run only after
        /// GetUser completes. A null callback is skipped.
        /// </summary>
        public static async void EnsureLoggedIn(this IUserService service, Action resolved, Action rejected = null)
        {
            var user = await service.GetUser();
            if (user.Result == Result.Fail)
            {
                rejected?.Invoke();
                return;
            }
            // Only a Visitor user type (UserType.RegisteredUser, a signed-in account) reaches
            // resolved. Every other type, like a failed lookup, goes to rejected.
            if (user.Data.UserType != UserType.Visitor)
            {
                rejected?.Invoke();
                return;
            }
            resolved?.Invoke();
        }

        public static async void EnsureLoggedIn(this IUserService service, Action<UserEntity> resolved, Action<UserEntity> rejected = null)
        {
            var user = await service.GetUser();
            if (user.Result == Result.Fail)
            {
                // On a failed lookup, rejected receives whatever Data the failed result carries.
                rejected?.Invoke(user.Data);
                return;
            }
            if (user.Data.UserType != UserType.Visitor)
            {
                rejected?.Invoke(user.Data);
                return;
            }
            resolved?.Invoke(user.Data);
        }

        /// <summary>
        /// A null service runs neither callback, and a null viewService makes rejection silent.
        /// </summary>
        public static void EnsureLoggedIn(this IUserService service, IViewService viewService, Action resolved)
        {
            service?.EnsureLoggedIn(resolved, () =>
            {
                viewService?.NotifyError("请先登录");
            });
        }
    }
}
