using System.Collections.Generic;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Interfaces
{
	/// <summary>
	/// Category lookup and refresh.
	/// </summary>
	public interface ICategoryService
	{
		EntityId RootCategoryId { get; }

		Task<ResultWrapper<ICategory[]>> GetBelongToCategories(EntityId contentId);

		Task<ResultWrapper<ICategory[]>> GetCategories(string keyword, string version);

		/// <summary>
		/// The categories of a space (such as an enterprise space) that match the criteria.
		/// </summary>
		Task<ResultWrapper<List<ICategory>>> GetCategories(EntityId spaceId, ListCategoryCriteriaEntity criteria);

		/// <summary>
		/// By default recursive is false, so it takes only the category itself.
		/// </summary>
		Task<ResultWrapper<ICategory>> GetCategory(EntityId categoryId, string version, string platform, bool recursive = false);

		/// <summary>
		/// The category tree of a space, from criteria.CategoryId down.
		/// </summary>
		Task<ResultWrapper<ICategory>> GetCategory(EntityId spaceId, ListCategoryCriteriaEntity criteria);

		Task<ResultWrapper<int>> GetCategoryContentCount(EntityId categoryId);

		Task UpdateCategories(
			EntityId categoryId,
			bool? isParametric,
			string keyword,
			string subject,
			string platform,
			string version);

		/// <summary>
		/// Refreshes the content counts of a space's categories for the criteria.
		/// </summary>
		Task UpdateCategories(EntityId spaceId, ListCategoryCriteriaEntity criteria);
	}
}
