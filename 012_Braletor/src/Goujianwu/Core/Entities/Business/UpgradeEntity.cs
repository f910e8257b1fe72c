/*
 * Result of an upgrade check: whether one exists, its cloud version, description, download host
 * and optional type.
 */
namespace Braletor.Goujianwu.Core.Entities.Business
{
    public class UpgradeEntity
    {
        public string CloudVersion { get; set; }

        public string Description { get; set; }

        public string DownloadHost { get; set; }

        public bool HasUpgrade { get; set; }

        public UpgradeType? UpgradeType { get; set; }
    }
}
