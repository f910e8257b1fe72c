/*
 * Optional filters for listing categories: brand, category, flags, keyword, level of detail,
 * platform and version, status, subject and uploader. Ids use EntityId and flags are nullable, so
 * each can stay unset.
 */
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Entities.Domain
{
    public class ListCategoryCriteriaEntity
    {
        public string BrandCode { get; set; }

        public EntityId CategoryId { get; set; }

        public bool? IsBrand { get; set; }

        public bool? IsGb { get; set; }

		public bool? IsParametric { get; set; }

		public string Keyword { get; set; }

        public int? Lod { get; set; }

        public string Platform { get; set; }

        public string PlatformVersion { get; set; }

        public string Status { get; set; }

		public string Subject { get; set; }

        public EntityId UploadUserId { get; set; }
	}
}
