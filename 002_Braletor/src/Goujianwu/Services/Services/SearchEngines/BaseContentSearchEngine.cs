/*
 * Base for content search engines that wraps each DoSearch overload with a shared stop flag and
 * error handling. Every Search overload skips the search when a stop is pending and logs any
 * exception instead of throwing. In its finally block each calls SetStopped, which clears the flag
 * and completes the task a Stop call is waiting on. The overloads that report through a commit
 * action or a control run DoSearch on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Services.Services.SearchEngines
{
    internal abstract class BaseContentSearchEngine : LogObject, IContentSearchEngine
    {
        protected bool StopRequested { get; private set; }
        public abstract string Source { get; }

        /// <summary>
        /// TrySetResult leaves an already completed source as it is without throwing, so this can
        /// run after every search, whether or not a Stop is waiting.
        /// </summary>
        protected void SetStopped()
        {
            StopRequested = false;
            StopSource?.TrySetResult(null);
        }

        /// <summary>
        /// 搜索内容
        /// </summary>
        /// <param name="options">参数</param>
        /// <returns>搜索到的内容</returns>
        public async Task<IEnumerable<ISearchableContent>> Search(ContentSearchOptions options)
        {
            try
            {
                // If a stop was requested before the search started, an empty array is returned
                // without searching; a failure also yields an empty array.
                return !StopRequested
                    ? await DoSearch(options)
                    : new ISearchableContent[0];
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

        /// <summary>
        /// 搜索内容
        /// </summary>
        /// <param name="options">参数</param>
        /// <param name="commit">提交操作</param>
        public async Task Search(ContentSearchOptions options, Action<IEnumerable<ISearchableContent>> commit)
        {
            try
            {
                if (!StopRequested)
                {
                    await Task.Run(() => DoSearch(options, commit));
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
            finally
            {
                SetStopped();
            }
        }

        public async Task Search(ContentSearchOptions options, IContentSearchEngineControl control)
        {
            try
            {
                if (!StopRequested)
                {
                    await Task.Run(() => DoSearch(options, control));
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
            finally
            {
                SetStopped();
            }
        }

        public virtual async Task Stop()
        {
            if (!StopRequested)
            {
                return;
            }

            // 如果上一条请求还在中止过程中，等待上一条请求中止成功后再请求中止（不会重复中止这条请求）
            if (StopSource != null && !StopSource.Task.IsCompleted)
            {
                await StopSource.Task;
                SetStopped();
            }

            // Each Stop gets a new source; the call completes when a Search on this engine next
            // reaches SetStopped.
            StopSource = new TaskCompletionSource<object>();
            StopRequested = true;
            await StopSource.Task;
        }

        /// <summary>
        /// 搜索内容
        /// </summary>
        /// <param name="options">参数</param>
        /// <returns>搜索到的内容</returns>
        protected abstract Task<IEnumerable<ISearchableContent>> DoSearch(ContentSearchOptions options);

        /// <summary>
        /// 搜索内容
        /// </summary>
        /// <param name="options">参数</param>
        /// <param name="commit">提交操作</param>
        protected abstract Task DoSearch(ContentSearchOptions options, Action<IEnumerable<ISearchableContent>> commit);

        protected abstract Task DoSearch(ContentSearchOptions options, IContentSearchEngineControl control);

        /// <summary>
        /// Stays null until Stop first creates it, which is why SetStopped uses ?. on it.
        /// </summary>
        private TaskCompletionSource<object> StopSource { get; set; }
    }
}
