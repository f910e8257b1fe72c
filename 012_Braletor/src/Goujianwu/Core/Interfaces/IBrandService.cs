/*
 * Async brand lookups: one brand by code, all brands, a filtered list of brands, and the contents
 * of a brand code with extra criteria.
 */
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IBrandService
    {
        Task<Model.IBrand> GetBrandByCode(string code);

        Task<Model.IBrand[]> GetBrands();

        Task<Model.IBrand[]> GetBrands(Entities.Brand.ListBrandsCriteriaEntity criteria);

        Task<Entities.Domain.ContentCollectionEntity> GetContentByBrand(string code, Entities.Brand.ListBrandContentsCriteriaEntity criteria);
    }
}
