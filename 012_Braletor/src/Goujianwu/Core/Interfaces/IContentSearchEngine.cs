/*
 * A search engine named by Source hands back results in one of three ways: all at once, through a
 * commit callback, or through a control object. The control object also receives status, progress
 * and message reports. Report passes the reporting engine, so one control can follow several
 * engines. Stop is also asynchronous.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces.Model;

namespace Braletor.Goujianwu.Core.Interfaces
{
	public interface IContentSearchEngine
	{
		string Source { get; }

		Task<IEnumerable<ISearchableContent>> Search(ContentSearchOptions options);

		Task Search(ContentSearchOptions options, Action<IEnumerable<ISearchableContent>> commit);

		Task Search(ContentSearchOptions options, IContentSearchEngineControl control);

		Task Stop();
	}

	public interface IContentSearchEngineControl
	{
		void Report(IContentSearchEngine engine, SearchEngineStatus status);

		void Report(IContentSearchEngine engine, SearchEngineStatus status, string message);

		void Report(IContentSearchEngine engine, SearchEngineStatus status, int progress, string message);

		void Commit(IEnumerable<ISearchableContent> result);
	}
}
