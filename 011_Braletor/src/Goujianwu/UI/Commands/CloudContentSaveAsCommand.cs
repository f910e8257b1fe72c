/*
 * Saves a cloud content item, optionally at one version, to a local file the user picks. Execute
 * takes the content and version from a ContentVersionEntity parameter, or else from the
 * constructor, and asks ViewService for a path. RfaService then downloads into a numbered
 * temporary file beside the target, and that file replaces the target. Both services are resolved
 * from Container on first use and cached in fields.
 */
using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Input;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.IoC.Attributes;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.UI.Commands
{
    internal class CloudContentSaveAsCommand : RuntimeObject, ICommand, IRaiseCanExecuteChanged
    {
        private IRfaService _rfaService;
        /// <summary>
        /// Leaves Content null, so Execute only acts when it is given a ContentVersionEntity.
        /// </summary>
        public CloudContentSaveAsCommand()
        {
        }

        [Inject]
        private IApplicationService ApplicationService { get; set; }

        private IContent Content { get; }
        private IRfaService RfaService => _rfaService ?? (_rfaService = Container.GetService<IRfaService>());
        private int? Version { get; }
        private IViewService _viewService;
        private IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

        public CloudContentSaveAsCommand(IContent content, int? version = null)
        {
            Content = content;
            Version = version;
        }

        public bool CanExecute(object parameter) => true;

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// This is async void, so no caller awaits it; the outer catch passes any exception to
        /// Error instead of letting it escape.
        /// </summary>
        public async void Execute(object parameter)
        {
            try
            {
                IContent content = null;
                int? version = null;
                // The entity wins over the constructor values, including its version: an entity
                // with no version downloads without one, even if the command was built with
                // version 3.
                var versionEntity = parameter as ContentVersionEntity;
                if (versionEntity != null)
                {
                    content = versionEntity.Content;
                    version = versionEntity.Version;
                }
                else
                {
                    if (Content != null)
                        content = Content;
                    if (Version.HasValue)
                        version = Version;
                }
                if (content == null)
                    return;

                // The content name seeds the dialog, and a null, empty or whitespace path means
                // the user cancelled.
                var path = await ViewService.SelectSavePath(content.Name);
                if (string.IsNullOrWhiteSpace(path))
                    return;

                var targetFile = new FileInfo(path);
                if (targetFile.IsInUse())
                {
                    await ViewService.ShowMessageDialog(new MessageDialogData("另存为失败", "文件被占用，无法替换"));
                    return;
                }

                // Downloading to a sibling file keeps the existing target intact until the
                // download has succeeded.
                var tempFile = GenerateTempDownloadPath(targetFile);
                var r = await RfaService.DownloadFamily(content, tempFile.FullName, null, version?.ToString(), null, "SavingAs");
                if (r.Result == Result.Success)
                {
                    // Checked again because the target may have been opened while the download
                    // ran.
                    if (targetFile.IsInUse())
                    {
                        await ViewService.ShowMessageDialog(new MessageDialogData("另存为失败", "文件被占用，无法替换"));
                        tempFile.DeleteIgnoringErrors();
                    }
                    else
                    {
                        try
                        {
                            // File.Move throws when the destination exists, so the old file is
                            // deleted first.
                            if (File.Exists(path))
                                File.Delete(path);
                            File.Move(tempFile.FullName, targetFile.FullName);
                        }
                        catch (Exception e)
                        {
                            Error(e);
                            tempFile.DeleteIgnoringErrors();
                            await ViewService.ShowMessageDialog(new MessageDialogData("另存为失败", e.Message));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Tries name.downloading.0, then .1 and so on, lazily, and takes the first that is absent
        /// or not in use; for example, with a.rfa.downloading.0 locked, a.rfa yields
        /// a.rfa.downloading.1.
        /// </summary>
        private static FileInfo GenerateTempDownloadPath(FileInfo file) =>
            Enumerable.Range(0, int.MaxValue)
                      .Select(i => new FileInfo($"{file.FullName}.downloading.{i}"))
                      .First(f => !f.Exists || !f.IsInUse());

        private async void Feedback(IContent content, int? version)
        {
            await ApplicationService.Feedback(new FeedbackEntity
                {
                    Type = FeedbackType.CloudContentSaveAs,
                    Content = new {id = content.Id.AsInt64(), app = $"{Runtime.GetAppName()}_{version}".ToLower()}
                });
        }
    }
}
