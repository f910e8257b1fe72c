/*
 * Optional filters for listing brands, as taken by IBrandService.GetBrands; every property is
 * nullable, so any filter can stay unset.
 */
using Braletor.Goujianwu.Tools.Basic;
using System;

namespace Braletor.Goujianwu.Core.Entities.Brand
{
    public class ListBrandsCriteriaEntity
    {
        public int? CategoryId { get; set; }

        public bool? IsGb { get; set; }

		public bool? IsParametric { get; set; }

		public string Keyword { get; set; }

        public int? Lod { get; set; }

        public string Platform { get; set; }

        public long? ShopId { get; set; }

		public string Subject { get; set; }

        public string Version { get; set; }
	}
}
