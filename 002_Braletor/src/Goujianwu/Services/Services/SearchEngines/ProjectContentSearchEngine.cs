/*
 * Searches the component content of every project open in the host application, running one
 * concurrent task per project through the project content service with the options' keyword.
 * Progress and outcome are reported to the control with the statuses Searching, Stopped, Searched
 * and Error, and each project's results are committed separately. The DoSearch overload that
 * returns a list gathers those commits into one list. Both services are resolved lazily from the
 * container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Services.Services.SearchEngines
{
    internal class ProjectContentSearchEngine : BaseContentSearchEngine
    {
        public override string Source { get; } = "project";

        private IProjectContentService _projectContentService;

        private IProjectContentService ProjectContentService
        {
            get { return _projectContentService ?? (_projectContentService = Container.GetService<IProjectContentService>()); }
        }

        private IRevitInfoService _revitInfoService;

        private IRevitInfoService RevitInfoService
        {
            get { return _revitInfoService ?? (_revitInfoService = Container.GetService<IRevitInfoService>()); }
        }

        protected override async Task<IEnumerable<ISearchableContent>> DoSearch(ContentSearchOptions options)
        {
            var contents = new List<ISearchableContent>();
            await DoSearch(options, new DelegateContentSearchEngineControl(result =>
            {
                // Null commits come from the finally block when nothing was committed. The lock
                // serializes commits that arrive from concurrent project tasks.
                if (result == null) return;
                lock (contents)
                {
                    contents.AddRange(result);
                }
            }));

            return contents;
        }

        protected override Task DoSearch(ContentSearchOptions options, Action<IEnumerable<ISearchableContent>> commit)
        {
            return DoSearch(options, new DelegateContentSearchEngineControl(commit));
        }

        protected override async Task DoSearch(ContentSearchOptions options, IContentSearchEngineControl control)
        {
            var committed = false;
            try
            {
                control.Report(this, SearchEngineStatus.Searching, "开始搜索项目构件");

                // Any result other than Successful falls through to the Error report below and,
                // since nothing was committed, to a null commit.
                var result = await RevitInfoService.GetOpenProjects(false);
                if (result.Result == Result.Successful)
                {
                    await Task.WhenAll(result.Data.Select(async project =>
                    {
                        // Each project checks the stop flag before fetching and again after, so a
                        // stop during the fetch drops that project's results and reports Stopped.
                        if (!StopRequested)
                        {
                            control.Report(this, SearchEngineStatus.Searching, "正在搜索 " + project.Name);
                            var projectContents =
                            await ProjectContentService.GetContents(project.Id, new ListProjectContentCriteriaEntity
                            {
                                Keyword = options.Keyword
                            });
                            if (!StopRequested)
                            {
                                control.Commit(projectContents);
                                // Set from concurrent tasks, but only ever to true, so any one
                                // commit is enough to skip the final null commit.
                                committed = true;
                                control.Report(this, SearchEngineStatus.Searching, "完成搜索 " + project.Name);
                            }
                            else
                            {
                                control.Report(this, SearchEngineStatus.Stopped, "终止搜索 " + project.Name);
                            }
                        }
                    }));

                    control.Report(this, SearchEngineStatus.Searched, "完成项目搜索");
                    // The return still runs the finally block.
                    return;
                }

                control.Report(this, SearchEngineStatus.Error, "没有找到可以搜索的项目");
            }
            catch (System.Exception e)
            {
                Error(e);
                // The exception message becomes the text of the Error status.
                control.Report(this, SearchEngineStatus.Error, e.Message);
            }
            finally
            {
                if (!committed)
                {
                    control.Commit(null);
                }
            }
        }
    }
}
