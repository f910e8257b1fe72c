/*
 * Renames a project content file through an input prompt. An ICommandParameter renames its Item,
 * and a file-system context renames its single selected item. Both paths convert the FileItem back
 * to a ProjectContentEntity and prompt with a RenameInputEntity, whose Validate rejects names
 * already used in the same project. RenameContent is called only when the entered name is
 * non-blank and changed, and a successful rename records empty execution data. Services are
 * resolved from Container on each access.
 */
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.Interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.UI.Commands
{

    # region Data

    public class ProjectContentRenameExecutionData : FileSystem.Entities.ExecutionData
    {

    }

    # endregion

    # region Rename

    public class ProjectContentRenameCommand : FileSystemCommand
    {
        public static readonly string CommandKey = "ProjectRename";

        /// <summary>
        /// This and the two properties below query Container on every read, so nothing is cached
        /// between executions.
        /// </summary>
        private IConverter<ProjectContentEntity, FileSystemItem> Converter
        {
            get
            {
                return Container.GetService<IConverter<ProjectContentEntity, FileSystemItem>>();
            }
        }

        private IProjectContentService ProjectContentService
        {
            get
            {
                return Container.GetService<IProjectContentService>();
            }
        }

        private IViewService ViewService
        {
            get
            {
                return Container.GetService<IViewService>();
            }
        }

        public override bool CanExecute(IFileSystemContext context)
        {
            // Only a single selection enables the command; a selected item that is not a FileItem
            // passes here but is skipped in Execute.
            return context.GetSelectedItems().Length == 1;
        }

        public override bool CanExecute(ICommandParameter parameter)
        {
            return parameter != null && parameter.Item != null;
        }

        public override string GetCommandKey()
        {
            return CommandKey;
        }

        protected async Task Execute(string executionId, ICommandParameter parameter)
        {
            try
            {
                if (parameter == null)
                {
                    return;
                }

                var target = parameter.Item;
                if (target == null)
                {
                    return;
                }

                // Wrapping the target lets the same single-FileItem test apply as on the context
                // path, so a non-file target does nothing.
                var items = new[]
                {
                    target
                };
                if (items.Length == 1 && items[0] is FileItem file)
                {
                    // A null conversion ends the rename without a prompt.
                    var entity = (ProjectContentEntity)Converter.ConvertBack(file);
                    if (entity != null)
                    {
                        // The prompt is pre-filled with the name without its extension, and the
                        // comparison below uses that same form.
                        var input = await ViewService.PromptForInput(new RenameInputEntity(entity, file.NameWithoutExtension, ProjectContentService)
                        {
                            Name = file.NameWithoutExtension,
                        });
                        // A null input, a blank name or an unchanged name skips the rename. With
                        // Wall shown, entering Wall or spaces does nothing, while Wall2 renames.
                        if (input?.Name != file.NameWithoutExtension && !string.IsNullOrWhiteSpace(input?.Name))
                        {
                            var succeed = await ProjectContentService.RenameContent(entity, input.Name);
                            // Both outcomes show a notice, but only success records execution
                            // data.
                            if (succeed)
                            {
                                ViewService.NotifyInfo("重命名成功");

                                SetExecutionData(executionId, new ProjectContentRenameExecutionData());
                            }
                            else
                            {
                                ViewService.NotifyInfo("重命名失败");
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Error(e);
            }


        }

        /// <summary>
        /// The same steps as the overload above, applied to the context's current selection.
        /// </summary>
        protected async Task Execute(string executionId, IFileSystemContext context)
        {
            var items = context.GetSelectedItems();
            if (items.Length == 1 && items[0] is FileItem file)
            {
                var entity = (ProjectContentEntity)Converter.ConvertBack(file);
                if (entity != null)
                {
                    var input = await ViewService.PromptForInput(new RenameInputEntity(entity, file.NameWithoutExtension, ProjectContentService)
                    {
                        Name = file.NameWithoutExtension,
                    });
                    if (input?.Name != file.NameWithoutExtension && !string.IsNullOrWhiteSpace(input?.Name))
                    {
                        var succeed = await ProjectContentService.RenameContent(entity, input.Name);
                        if (succeed)
                        {
                            ViewService.NotifyInfo("重命名成功");

                            SetExecutionData(executionId, new ProjectContentRenameExecutionData());
                        }
                        else
                        {
                            ViewService.NotifyInfo("重命名失败");
                        }
                    }
                }
            }
        }

        protected override Task FileSystemExecute(string id, object parameter)
        {
            try
            {
                // This catch only sees exceptions thrown before the called Execute reaches its
                // first await; later ones travel in the returned task.
                if (parameter is ICommandParameter commandParameter)
                {
                    return Execute(id, commandParameter);
                }

                if (parameter is IFileSystemContext context)
                {
                    return Execute(id, context);
                }
            }
            catch (Exception e)
            {
                Error(e);
            }

            // A parameter of neither type, or a caught exception, yields an already completed
            // task.
            return Task.FromResult(false);
        }

        /// <summary>
        /// The model shown by PromptForInput. Its attributes supply the labels and mark Name as
        /// required.
        /// </summary>
        [GoujianwuInput(Label = "重命名")]
        internal class RenameInputEntity : IInputValidator
        {
            public RenameInputEntity(ProjectContentEntity content, string originalName, IProjectContentService projectContentService)
            {
                Content = content;
                OriginalName = originalName;
                ProjectContentService = projectContentService;
            }

            public ProjectContentEntity Content { get; }

            [GoujianwuInputProperty(Label = "构件名称", AllowEmpty = false)]
            public string Name { get; set; }

            public string OriginalName { get; }

            private IProjectContentService ProjectContentService { get; }

            public async Task<Tuple<bool, string>> Validate()
            {
                // Fetches the project's content names with default criteria and drops the original
                // name so that keeping it is allowed. Validation fails if any remaining name
                // equals Name. With names A and B and original A, entering B fails with a message
                // and entering C passes; a null list passes.
                var names = await ProjectContentService.GetContentNames(Content.ProjectId, new ListProjectContentCriteriaEntity());
                var flag = names == null
                    || names.Where(name => name != OriginalName).All(name => name != Name);

                return new Tuple<bool, string>(flag, flag ? string.Empty : $"名称“{Name}”已被使用，请重新命名");
            }
        }
    }

    # endregion
}
