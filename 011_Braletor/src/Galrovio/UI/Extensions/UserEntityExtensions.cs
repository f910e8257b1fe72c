/*
 * Maps a user to an online or offline status from its user type alone.
 */
using Braletor.Goujianwu.Core.Entities.Authentication;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.Galrovio.UI.Extensions
{
    internal static class UserEntityExtensions
    {
        internal static UserStatus GetStatus(this UserEntity user)
        {
            // Only Visitor gives Offline. Any other type gives OnLine, and so does a null user,
            // because its null UserType differs from Visitor.
            return user?.UserType != UserType.Visitor ? UserStatus.OnLine : UserStatus.Offline;
        }
    }
}
