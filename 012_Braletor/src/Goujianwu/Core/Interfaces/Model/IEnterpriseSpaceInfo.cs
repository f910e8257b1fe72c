/*
 * Read-only enterprise space details: an optional account type, phone, enterprise name and logo,
 * space and user ids, user name, and an expiry date kept as a string.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Interfaces.Model
{
    public interface IEnterpriseSpaceInfo
    {
        AccountType? AccountType { get; }

        string CellPhone { get; }

        string EnterpriseName { get; }

        EntityId EnterpriseSpaceId { get; }

        string ExpDate { get; }

        string LogoUrl { get; }

        EntityId UserId { get; }

        string UserName { get; }
    }
}
