/*
 * Converts sign-in data between the request entity and the domain entity. The numeric virtual user
 * id is wrapped in an EntityId in one direction and read back with AsInt64 in the other.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Interfaces;

namespace Braletor.Goujianwu.Services.Converters
{
    internal class SignInConverter : IConverter<RequestSignInEntity, SignInEntity>
    {
        public SignInEntity Convert(RequestSignInEntity target)
        {
            return new SignInEntity
            {
                UserName = target.UserName,
                Password = target.Password,
                VirtualUserId = new EntityId(target.VirtualUserId)
            };
        }

        public RequestSignInEntity ConvertBack(SignInEntity source)
        {
            // A null domain entity maps to a null request entity.
            if (null == source)
            {
                return null;
            }
            return new RequestSignInEntity
            {
                UserName = source.UserName,
                Password = source.Password,
                VirtualUserId = source.VirtualUserId.AsInt64()
            };
        }
    }
}
