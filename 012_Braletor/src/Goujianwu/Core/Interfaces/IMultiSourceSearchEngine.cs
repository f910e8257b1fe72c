/*
 * A search engine that accepts further engines through AddEngine and reports their count.
 */
namespace Braletor.Goujianwu.Core.Interfaces
{
	public interface IMultiSourceSearchEngine : IContentSearchEngine
	{
		void AddEngine(IContentSearchEngine engine);

		int Count();
	}
}
