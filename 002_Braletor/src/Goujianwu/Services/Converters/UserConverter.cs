/*
 * Maps a user between the response entity and the domain entity. The numeric id becomes the
 * EntityId passed to the UserEntity constructor, and AsInt64 turns it back into a number.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Interfaces;

namespace Braletor.Goujianwu.Services.Converters
{
    internal class UserConverter : IConverter<ResponseUserEntity, UserEntity>
    {
        public UserEntity Convert(ResponseUserEntity target)
        {
            // A null input gives a null output in both directions.
            if (target == null)
            {
                return null;
            }
            return new UserEntity(new EntityId(target.Id))
            {
                Name = target.Name,
                Email = target.Email,
                Mobile = target.Mobile,
                AccountType = target.AccountType,
                UserType = target.UserType
            };
        }

        public ResponseUserEntity ConvertBack(UserEntity source)
        {
            if (null == source)
            {
                return null;
            }
            // Only id, name and user type are copied back. Email, mobile and account type are
            // dropped, so a round trip loses them.
            return new ResponseUserEntity
            {
                Id = source.Id.AsInt64(),
                Name = source.Name,
                UserType = source.UserType
            };
        }
    }
}
