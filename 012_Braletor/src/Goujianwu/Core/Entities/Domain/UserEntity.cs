/*
 * A user with account type, e-mail, mobile number and user type.
 */
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Entities.Domain
{
    public class UserEntity : BaseEntity
    {
        #region Constructor

        /// <summary>
        /// Besides the base copy, only UserType is taken over; AccountType, Email and Mobile start
        /// unset.
        /// </summary>
        public UserEntity(UserEntity userEntity) : base(userEntity)
        {
            UserType = userEntity.UserType;
        }
        public UserEntity(EntityId id) : base(id)
        { }

        public UserEntity()
        {
        }
        #endregion

        #region Properties

        public AccountType AccountType { get; set; }

        public string Email { get; set; }

        public string Mobile { get; set; }

        public UserType UserType { get; set; }

        #endregion
    }
}
