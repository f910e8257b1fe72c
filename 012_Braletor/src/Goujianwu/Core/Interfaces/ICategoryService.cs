using System.Threading.Tasks;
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
		/// By default recursive is false, so it takes only the category itself.
		/// </summary>
		Task<ResultWrapper<ICategory>> GetCategory(EntityId categoryId, string version, string platform, bool recursive = false);

		Task<ResultWrapper<int>> GetCategoryContentCount(EntityId categoryId);

		Task UpdateCategories(
			EntityId categoryId,
			bool? isParametric,
			string keyword,
			string subject,
			string platform,
			string version);
	}
}
