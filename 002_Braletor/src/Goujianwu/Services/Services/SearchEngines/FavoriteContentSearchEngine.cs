/*
 * Searches the user's favorite contents by keyword under the favorites root and hands the matches
 * to a search control, each tagged with the source "favorite". The two simpler DoSearch overloads
 * both go through the control-based one via DelegateContentSearchEngineControl, so the searching
 * itself is in one place. That method reports progress and fetches every non-directory match under
 * the root in one call. It makes sure the control gets a commit even when the search fails or is
 * stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Favorite;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Services.Services.SearchEngines
{
    internal class FavoriteContentSearchEngine: BaseContentSearchEngine
    {
        #region Properties

        private IFavoriteContentService _favoriteContentService;
        private IFavoriteContentService FavoriteContentService
        {
            get { return _favoriteContentService ?? (_favoriteContentService = Container.GetService<IFavoriteContentService>()); }
        }

        public override string Source { get; } = "favorite";

        #endregion

        /// <summary>
        /// 搜索内容
        /// </summary>
        /// <param name="options">参数</param>
        /// <returns>搜索到的内容</returns>
        protected override async Task<IEnumerable<ISearchableContent>> DoSearch(ContentSearchOptions options)
        {
            // The lambda stores whatever result is committed to it; a null commit, such as the one
            // the control overload's finally block makes, ends up as an empty array.
            IEnumerable<ISearchableContent> contents = null;
            await DoSearch(
                options, 
                new DelegateContentSearchEngineControl(
                    (IEnumerable<ISearchableContent> result) =>
                    {
                        contents = result;
                    }));
            return contents ?? new ISearchableContent[0];
        }

        /// <summary>
        /// 搜索内容
        /// </summary>
        /// <param name="options">参数</param>
        /// <param name="commit">提交操作</param>
        protected override Task DoSearch(ContentSearchOptions options, Action<IEnumerable<ISearchableContent>> commit)
        {
            return DoSearch(options, new DelegateContentSearchEngineControl(commit));
        }

        protected override async Task DoSearch(
            ContentSearchOptions options, 
            IContentSearchEngineControl control)
        {
            var committed = false;
            try
            {
                control.Report(this, SearchEngineStatus.ToSearch, "正在搜索");
                var result4Root = await FavoriteContentService.GetRootId();
                if (result4Root.Result == Result.Succeeded)
                {
                    var rootId = result4Root.Data;
                    // Offset 0 with Count int.MaxValue asks for every match in one call, and
                    // directories are left out.
                    var resultAll = await FavoriteContentService.GetContents(
                        new ListFavoriteContentCriteriaEntity
                        {
                            Keyword = options.Keyword,
                            Parent = rootId,
                            Offset = 0,
                            Count = int.MaxValue,
                            DirectoryIncluded = false
                        });

                    // A stop requested while the query ran discards its result; the finally block
                    // then commits null.
                    if (resultAll.Result == Result.Succeeded && !StopRequested)
                    {
                        // Select is lazy, so each item's Source is set when the consumer
                        // enumerates the committed sequence, not at this call.
                        control.Commit(
                            resultAll.Data.Select(
                                r => 
                                {
                                    r.Source = Source;
                                    return r;
                                }));
                        committed = true;
                        control.Report(this, SearchEngineStatus.Searched, "搜索完成");
                    }
                }
                else
                {
                    control.Report(this, SearchEngineStatus.Faulty, "没有找到根路径");
                }
            }
            catch (System.Exception e)
            {
                Error(e);
                control.Report(this, SearchEngineStatus.Faulty, e.Message);
            }
            finally
            {
                // Commits null whenever no result was committed: when the root lookup failed, the
                // query failed, a stop was requested, or an exception was thrown.
                if (!committed)
                {
                    control.Commit(null);
                }
            }
        }
    }
}
