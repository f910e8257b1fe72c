/*
 * Mutable shop details: code, domain, an optional id, logo URL, name and an optional ShopType.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using System;

namespace Braletor.Goujianwu.Core.Interfaces.Model
{
    public interface IShopInfo
    {
        string Code { get; set; }

        string Domain { get; set; }

        long? Id { get; set; }

        string LogoUrl { get; set; }

        string Name { get; set; }

        ShopType? Type { get; set; }
    }
}
