/*
 * Copies the selected project contents into a local directory the user picks, then records
 * execution data. Selected file-system items are converted back to project content entities.
 * Execute asks for a folder, runs SaveContentTask, looks up the project of the first content, and
 * stores ProjectContentSaveAsExecutionData under the execution id. Failures are logged and shown
 * as an error notice.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.Tasks;

namespace Braletor.Goujianwu.UI.Commands
{
    internal class ProjectContentSaveAsCommand : FileSystemContextCommand
    {
        #region Fields

        private IConverter<ProjectContentEntity, FileSystemItem> _converter;

        private IRevitInfoService _revitInfoService;

        private IViewService _viewService;

        #endregion

        private IConverter<ProjectContentEntity, FileSystemItem> Converter
        {
            // Each service below is resolved from the container on first use and then cached in
            // its field.
            get { return _converter ?? (_converter = Container.GetService<IConverter<ProjectContentEntity, FileSystemItem>>()); }
        }

        private IRevitInfoService RevitInfoService
        {
            get { return _revitInfoService ?? (_revitInfoService = Container.GetService<IRevitInfoService>()); }
        }

        private IViewService ViewService
        {
            get { return _viewService ?? (_viewService = Container.GetService<IViewService>()); }
        }


        public override string GetCommandKey()
        {
            return @"ProjectSaveAs";
        }

        protected override bool CanExecute(IFileSystemContext context)
        {
            var items = context.GetSelectedItems();

            if(null == items)
                return false;

            // Enabled when any selected item converts to content with CanEdit; an empty selection
            // yields false.
            return items.Select(
                               item => {
                                   return Converter.ConvertBack(item);
                               })
                        .Any(content => content.CanEdit);
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            try
            {
                var items = context.GetSelectedItems();

                if (null == items)
                    return;

                var savePath = await ViewService.SelectLocalDirectory();

                // A cancelled or blank folder choice ends the command with no save and no
                // execution data.
                if (String.IsNullOrWhiteSpace(savePath))
                    return;

                var contents = items.Select(Converter.ConvertBack)
                                    .ToArray();

                await new SaveContentTask(contents, savePath).Run();
                // The project is looked up from the first content only, so the whole selection is
                // attributed to it. With no contents, a null id is passed.
                var result = await RevitInfoService.GetProject(contents.FirstOrDefault()?.ProjectId);
                // A failed lookup still records the save, with a null project.
                SetExecutionData(executionId, new ProjectContentSaveAsExecutionData(contents, savePath, result.Result == Result.Success ? result.Data : null));
            }
            catch(Exception ex)
            {
                Error(ex);
                // The user sees a fixed error notice, and the details only reach the log.
                ViewService.NotifyError("另存为失败");
            }
        }
    }
}
