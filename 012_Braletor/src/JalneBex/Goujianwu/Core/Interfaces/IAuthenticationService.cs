/*
 * Service contract to sign in with credentials, validate the current session and sign out.
 */
using Braletor.JalneBex.Goujianwu.Core.Entities.Business;

namespace Braletor.JalneBex.Goujianwu.Core.Interfaces
{
    public interface IAuthenticationService : IService
    {
        UserEntity Signin(string userName, string password);
        UserEntity Validate();
        void Signout();
    }
}
