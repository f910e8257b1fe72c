/*
 * Reads brand data from the "business" HTTP backend and turns failures into empty or null results
 * instead of exceptions, logging each one through Error. Both GetBrands overloads send a
 * BrandCollectionRequestData and return the fetched array. GetBrandByCode fetches the unfiltered
 * list and scans it, so each lookup costs one full request. GetContentByBrand goes through the
 * content service taken from the container.
 */
namespace Braletor.Goujianwu.Services.Services {
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using Braletor.Goujianwu.Core.Entities;
    using Braletor.Goujianwu.Core.Entities.Brand;
    using Braletor.Goujianwu.Core.Entities.Domain;
    using Braletor.Goujianwu.Core.Interfaces;
    using Braletor.Goujianwu.Core.Interfaces.Model;
    using Braletor.Goujianwu.Core.Compatibility;
    using Braletor.Goujianwu.Tools.Basic;

    using Braletor.Goujianwu.Services.Entities;
    using Braletor.Goujianwu.Services.Requests.V1.Brand;

    class BrandService : HttpService, IBrandService {
        public BrandService(): base("business") {}

        /// <summary>
        /// Resolved from the container on every read rather than stored, so it reflects what the
        /// container holds at call time.
        /// </summary>
        private IContentService ContentService {
            get { return this.Container.GetService<IContentService>(); }
        }

        /// <summary>
        /// Looks the code up among the aggregated brands; null when no brand has that code.
        /// </summary>
        public async Task<IBrand> GetBrandByCode(string code) {
            try {
                var brands = await this.GetBrands();

                // Exact, case-sensitive match; if several brands share a code the first wins, and
                // a null list gives null.
                return brands?.FirstOrDefault(brand => brand.Code == code);
            } catch (Exception ex) {
                Error(ex);
                return null;
            }
        }

        public async Task<IBrand[]> GetBrands() {
            try {
                var requestData = new BrandCollectionRequestData() {};

                var entity = await this.FetchAsync<ResponseBrandEntity[]>(requestData);

                return entity;
            } catch (Exception ex) {
                Error(ex);
                return new IBrand[] { };
            }
        }

        public async Task<IBrand[]> GetBrands(ListBrandsCriteriaEntity criteria) {
            try {
                // A null criteria passes null for every filter. Platform is lower-cased, so
                // "Revit" is sent as "revit".
                var requestData = new BrandCollectionRequestData() {
                    Platform = criteria?.Platform?.ToLower(),
                    Version = criteria?.Version,
                    Subject = criteria?.Subject,
                    Keyword = criteria?.Keyword,
                    Lod = criteria?.Lod,
                    IsGb = criteria?.IsGb,
                    IsParametric = criteria?.IsParametric,
                    CategoryId = criteria?.CategoryId,
                };

                var entity = await this.FetchAsync<ResponseBrandEntity[]>(requestData);

                return entity;
            } catch (Exception ex) {
                Error(ex);
                return new IBrand[] { };
            }
        }

        public async Task<ContentCollectionEntity> GetContentByBrand(string code, ListBrandContentsCriteriaEntity criteria) {
            try {
                // Lists content in the public space and default partition filtered by criteria
                // alone; the code argument does not enter the request.
                ResultWrapper<ContentCollectionEntity> result = await this.ContentService.ListAll(SpaceEntityMixin.PublicId, PartitionEntityMixin.DefaultPartitionId, criteria);

                if (result.Result == Result.Success) {
                    return result.Data;
                }
                // A non-success result yields an empty collection with a total of 0, the same as a
                // thrown exception.
                return new ContentCollectionEntity(new IContent[] { }, 0);
            } catch (Exception ex) {
                Error(ex);
                return new ContentCollectionEntity(new IContent[] { }, 0);
            }
        }
    }
}
