/*
 * Sign-in input: user name, password and an optional virtual user id.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain
{
    using Goujianwu.Tools.Basic;

    public class SignInEntity
    {
        #region Properties

        public string Password { get; set; }

        public string UserName { get; set; }

        public EntityId VirtualUserId { get; set; }

        #endregion
    }
}
