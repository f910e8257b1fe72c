/*
 * Copies the five upgrade fields (cloud version, description, download host, upgrade flag and
 * upgrade type) one for one between the response entity and the core upgrade entity, in both
 * directions.
 */
using Braletor.Goujianwu.Core.Entities.Business;
using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Tools.Interfaces;

namespace Braletor.Goujianwu.Services.Converters
{
    internal class UpgradeConverter : IConverter<ResponseUpgradeEntity, UpgradeEntity>
    {
        public UpgradeEntity Convert(ResponseUpgradeEntity source)
        {
            return new UpgradeEntity
            {
                CloudVersion = source.CloudVersion,
                Description = source.Description,
                DownloadHost = source.DownloadHost,
                HasUpgrade = source.HasUpgrade,
                UpgradeType = source.UpgradeType
            };
        }

        public ResponseUpgradeEntity ConvertBack(UpgradeEntity target)
        {
            // Mirror of Convert; a null argument throws when its first property is read.
            return new ResponseUpgradeEntity
            {
                CloudVersion = target.CloudVersion,
                Description = target.Description,
                DownloadHost = target.DownloadHost,
                HasUpgrade = target.HasUpgrade,
                UpgradeType = target.UpgradeType
            };
        }
    }
}
