/*
 * Adapts plain delegates to IContentSearchEngineController. Commit hands a result set to the
 * committer delegate, and every Report overload funnels into one four-argument Progress delegate.
 * Constructors that take shorter progress callbacks wrap them in a lambda that drops the progress
 * number, and the message where the callback has no slot for it. Callers can therefore supply only
 * the detail they need.
 */
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using System;
using System.Collections.Generic;

namespace Braletor.Goujianwu.Core.Entities
{
    public class DelegateContentSearchEngineController : IContentSearchEngineController
    {

		public DelegateContentSearchEngineController(Action<IEnumerable<ISearchableContent>> committer, Action<IContentSearchEngine, SearchEngineStatus, int, string> progress)
		{
			this.Committer = committer;
			this.Progress = progress;
		}

		public DelegateContentSearchEngineController(Action<IEnumerable<ISearchableContent>> committer)
		{
			this.Committer = committer;
			// With no progress callback, every Report call does nothing, because Progress is
			// invoked through ?.Invoke.
			this.Progress = null;
		}

		public DelegateContentSearchEngineController(Action<IEnumerable<ISearchableContent>> committer, Action<IContentSearchEngine,SearchEngineStatus> progress)
		{
			this.Committer = committer;
			// The wrapper keeps Progress non-null even when progress is null; the inner ?.Invoke
			// then skips the call.
			this.Progress =(engine,status,p,message)=>progress?.Invoke(engine,status);
		}
		
		public DelegateContentSearchEngineController(Action<IEnumerable<ISearchableContent>> committer, Action<IContentSearchEngine, SearchEngineStatus, string> progress)
		{
			this.Committer = committer;
			this.Progress = (engine, status, p, message) => progress?.Invoke(engine, status, message);
		}

		public Action<IEnumerable<ISearchableContent>> Committer { get; }


		public Action<IContentSearchEngine, SearchEngineStatus, int, string> Progress { get; }

		public void Commit(IEnumerable<ISearchableContent> result)
		{
			Committer?.Invoke(result);
		}

		public void Report(IContentSearchEngine engine, SearchEngineStatus status)
		{
			// Progress 0 and an empty message are the defaults the shorter overloads pass on.
			this.Report(engine, status, 0, "");
		}

		public void Report(IContentSearchEngine engine, SearchEngineStatus status, string message)
		{
			this.Report(engine, status, 0, message);
		}

		public void Report(IContentSearchEngine engine, SearchEngineStatus status, int progress, string message)
		{
			Progress?.Invoke(engine, status, progress, message);
		}
	}
}
