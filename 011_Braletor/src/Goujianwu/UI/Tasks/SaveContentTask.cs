/*
 * Saves a batch of project contents as files, as a BaseTask. GetOptions turns whether SavePath is
 * non-blank into a bool that every item receives. When it is false, each item fails without
 * saving. Each item's target path comes from the overridable GetSavePath. A blank path, or a file
 * reported in use at that path, fails the item. Otherwise the result is whatever the project
 * content service's SaveContent returns.
 */
namespace Braletor.Goujianwu.UI.Tasks
{
    using Braletor.Goujianwu.Core;
    using Braletor.Goujianwu.Core.Entities.Project;
    using Braletor.Goujianwu.Core.Interfaces;
    using Braletor.Goujianwu.Tools.Extensions;
    using Braletor.Goujianwu.UI.Entities;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    class SaveContentTask : BaseTask<ProjectContentEntity>
    {
        private IProjectContentService _projectContentService;
        public string SavePath { get; }
        private IProjectContentService ProjectContentService
        {
            get
            {
                return _projectContentService ?? (_projectContentService = Container.GetService<IProjectContentService>());
            }
        }

        public SaveContentTask(IEnumerable<ProjectContentEntity> contents, string savePath) : base(contents)
        {
            SavePath = savePath;
        }

        protected override async Task AfterRunning()
        {
            PopupMessage.Message = Result == TaskResult.Done ? "另存为成功" : $"另存为完成，{Tasks.Values.Count(r => r == TaskResult.Done)}个成功，{Tasks.Values.Count(r => r == TaskResult.Failed)}个失败";
            await base.AfterRunning();
        }

        protected override Task<object> GetOptions()
        {
            PopupMessage.Message = "正在另存为";
            // The check is made once per run. For example, a blank SavePath yields false, every
            // item ends Failed, and the summary reads 0 succeeded.
            return Task.FromResult<object>(!string.IsNullOrWhiteSpace(SavePath));
        }

        protected override async Task<bool> HandleTask(ProjectContentEntity task, object options)
        {
            try
            {
                PopupMessage.Message = $"正在另存为\"{task.Name}\"";
                // GetSavePath is awaited only when the options allow saving.
                return (options is bool && (bool)options) ? await SaveContent(task, await GetSavePath(task)) : false;
            } catch (System.Exception ex)
            {
                Error(ex);
                return false;
            }
        }

        /// <summary>
        /// The file the content is saved as: its name inside SavePath here.
        /// </summary>
        protected virtual Task<string> GetSavePath(ProjectContentEntity content) => Task.FromResult(Path.Combine(SavePath, content.Name));

        private async Task<bool> SaveContent(ProjectContentEntity content, string path)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(path))
                {
                    // An existing file reported in use is left untouched, and the item counts as
                    // Failed.
                    if (new FileInfo(path).IsInUse())
                    {
                        return false;
                    }
                    return await ProjectContentService.SaveContent(content, path);
                }
                return false;
            } catch (System.Exception ex)
            {
                Error(ex);
                return false;
            }
        }
    }
}
