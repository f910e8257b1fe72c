/*
 * Loads the selected items into a target project fixed at construction, then sends a feedback
 * record. Execute converts each selected item back into a ProjectContentEntity and runs a
 * LoadingContentTask over them. It takes the project of the first content as the source and passes
 * the contents and both projects to Feedback. Exceptions from these steps are logged through
 * Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.IoC.Attributes;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Serialization;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.Tasks;

namespace Braletor.Goujianwu.UI.Commands
{
    /// <summary>
    ///     加载项目构件至其他项目
    /// </summary>
    internal class ProjectContentLoadIntoAnotherProjectCommand : FileSystemContextCommand
    {
        #region Private

        /// <summary>
        /// Converter and RevitInfoService are resolved from the container on first use;
        /// ApplicationService is set through the Inject attribute.
        /// </summary>
        private IConverter<ProjectContentEntity, FileSystemItem> _converter;

        private IRevitInfoService _revitInfoService;

        [Inject] private IApplicationService ApplicationService { get; set; }

        private IConverter<ProjectContentEntity, FileSystemItem> Converter => _converter ??
            (_converter = Container.GetService<IConverter<ProjectContentEntity, FileSystemItem>>());

        private IRevitInfoService RevitInfoService =>
            _revitInfoService ?? (_revitInfoService = Container.GetService<IRevitInfoService>());

        #endregion

        public ProjectContentLoadIntoAnotherProjectCommand(ProjectEntity targetProject)
        {
            TargetProject = targetProject;
        }

        public ProjectEntity TargetProject { get; }

        public override string GetCommandKey()
        {
            // The key embeds the target's id, e.g. an id value of 42 gives "Loading Into 42", so
            // each target project has its own key.
            return $"Loading Into {TargetProject.Id.Value}";
        }

        protected override bool CanExecute(IFileSystemContext context)
        {
            var items = context.GetSelectedItems();
            if (items == null)
            {
                return false;
            }
            // An empty selection, like a null one, disables the command.
            return items.Any();
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            try
            {
                var contents = context.GetSelectedItems().Select(Converter.ConvertBack).ToArray();
                await new LoadingContentTask(contents, TargetProject).Run();
                var projectResult =
                    await RevitInfoService.GetProject(contents.FirstOrDefault()?.ProjectId);
                // If the source lookup fails, feedback is still sent, with a null source project
                // name.
                Feedback(contents, projectResult.Success() ? projectResult.Data : null, TargetProject);
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        /// <summary>
        /// Being async void, this is not awaited by Execute, and an exception thrown here does not
        /// reach Execute's catch.
        /// </summary>
        private async void Feedback(IReadOnlyCollection<ProjectContentEntity> contents, ProjectEntity sourceProject,
            ProjectEntity targetProject)
        {
            if (contents == null)
            {
                return;
            }
            // The content records whether more than one item was loaded and both project names;
            // the item names go as a JSON array in the name header, e.g. ["A","B"].
            await ApplicationService.Feedback(new FeedbackEntity
            {
                Type = FeedbackType.Component,
                Module = "私有构件_本地构件",
                Content = new
                {
                    Multi = contents.Count > 1,
                    SourceProject = sourceProject?.Name,
                    TargetProject = targetProject?.Name
                }
            }.SetHeader("name",
                JsonSerializer.GetSerializer(JsonSerializeType.Default)
                    .Serialize(contents.Select(c => c.Name).ToArray())));
        }
    }
}
