/*
 * Base for search engines that query the backend over HTTP through the "business" service with no
 * response handler. Subclasses implement the control-based Search. The overload that returns a
 * list wraps it in a delegate that captures the committed result, and the commit overload adapts
 * an action into a control. StopRequested and a TaskCompletionSource coordinate stopping:
 * subclasses check the flag between steps and call SetStopped when done, which clears the flag and
 * releases any waiting Stop.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Services.SearchEngines
{
    internal abstract class HttpContentSearchEngine : HttpService, IContentSearchEngine
    {
        private TaskCompletionSource<object> StopSource { get; set; }
        protected bool StopRequested { get; private set; }

        protected HttpContentSearchEngine() : base("business", (IResponseHandler)null)
        {
        }

        public async Task<IEnumerable<ISearchableContent>> Search(ContentSearchOptions options)
        {
            try
            {
                IEnumerable<ISearchableContent> contents = null;
                // The subclass commits its result or null, and the delegate captures it. A null
                // result and any exception both become an empty array.
                await Search(options, new DelegateContentSearchEngineControl(result => contents = result));

                return contents ?? new ISearchableContent[0];
            }
            catch (Exception e)
            {
                Error(e);
                return new ISearchableContent[0];
            }
            finally
            {
                SetStopped();
            }
        }

        public Task Search(ContentSearchOptions options, Action<IEnumerable<ISearchableContent>> commit)
        {
            return Search(options, new DelegateContentSearchEngineControl(commit));
        }

        public abstract Task Search(ContentSearchOptions options, IContentSearchEngineControl control);

        public virtual async Task Stop()
        {
            if (!StopRequested)
            {
                return;
            }

            if (StopSource != null && !StopSource.Task.IsCompleted)
            {
                await StopSource.Task;
                SetStopped();
            }

            StopSource = new TaskCompletionSource<object>();
            StopRequested = true;
            await StopSource.Task;
        }

        public abstract string Source { get; }

        protected void SetStopped()
        {
            try
            {
                StopRequested = false;
                // Completing the source lets an awaiting Stop resume. TrySetResult ignores a
                // source that is already completed.
                StopSource?.TrySetResult(null);
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }
}
