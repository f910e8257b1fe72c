/*
 * Callback sink a content search engine reports into: three Report overloads carry a status with
 * an optional message and progress number, and Commit hands over the results.
 */
using Braletor.Goujianwu.Core.Interfaces.Model;
using System.Collections.Generic;

namespace Braletor.Goujianwu.Core.Interfaces
{
	public interface IContentSearchEngineController
	{
		void Report(IContentSearchEngine engine, Entities.SearchEngineStatus status);

		void Report(IContentSearchEngine engine, Entities.SearchEngineStatus status, string message);
		
		void Report(IContentSearchEngine engine, Entities.SearchEngineStatus status, int progress, string message);

		void Commit(IEnumerable<ISearchableContent> result);
	}
}
