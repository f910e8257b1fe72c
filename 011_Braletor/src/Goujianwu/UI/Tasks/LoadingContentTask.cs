/*
 * Loads a batch of project contents into one target project, as a BaseTask whose per-item step
 * calls the project content service's LoadContent with the project's id. The popup text follows
 * the work: it names the project at the start, each content while it loads, and ends with a
 * summary.
 */
namespace Braletor.Goujianwu.UI.Tasks
{
    using Braletor.Goujianwu.Core;
    using Braletor.Goujianwu.Core.Entities.Domain;
    using Braletor.Goujianwu.Core.Entities.Project;
    using Braletor.Goujianwu.Core.Interfaces;
    using Braletor.Goujianwu.UI.Entities;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    class LoadingContentTask : BaseTask<ProjectContentEntity>
    {
        private IProjectContentService _projectContentService;
        public ProjectEntity Project { get; }
        private IProjectContentService ProjectContentService
        {
            get
            {
                return _projectContentService ?? (_projectContentService = Container.GetService<IProjectContentService>());
            }
        }

        public LoadingContentTask(IEnumerable<ProjectContentEntity> contents, ProjectEntity project) : base(contents)
        {
            Project = project;
        }

        protected override async Task AfterRunning()
        {
            // The success text appears only when every item is Done. Otherwise the text gives
            // counts; for example, three items with one failure read 2 succeeded and 1 failed.
            PopupMessage.Message = Result == TaskResult.Done ? $"已成功载入到 \"{Project.Name}\"" : $"载入完成，{Tasks.Values.Count(v => v == TaskResult.Done)}个成功，{Tasks.Values.Count(v => v == TaskResult.Failed)}个失败";
            await base.AfterRunning();
        }

        protected override Task<object> GetOptions()
        {
            PopupMessage.Message = $"正在载入到 \"{Project.Name}\"";
            // Loading needs no options, so every item receives null.
            return Task.FromResult<object>(null);
        }

        protected override async Task<bool> HandleTask(ProjectContentEntity task, object options)
        {
            try
            {
                PopupMessage.Message = $"正在载入 \"{task.Name}\"";
                // The && short-circuits, so an item that cannot be edited counts as Failed without
                // calling the service.
                return (task.CanEdit && await ProjectContentService.LoadContent(task, Project.Id));
            } catch (System.Exception ex)
            {
                Error(ex);
                return false;
            }
        }
    }
}
