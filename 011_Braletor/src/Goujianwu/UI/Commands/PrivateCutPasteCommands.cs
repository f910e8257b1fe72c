/*
 * Carries a cut-and-paste move through the private cloud. The cut command only stores the current
 * selection in the static CutItems, which every context and instance shares; nothing changes in
 * the file system yet. The paste command later reads those items, picks a target folder and asks
 * the file system to move them there. On success it clears CutItems, refreshes the view and
 * records the move as execution data. A failed or throwing move leaves CutItems set, so the same
 * paste can be tried again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.Services.FileSystems;

namespace Braletor.Goujianwu.UI.Commands
{
    /// <summary>
    /// Cuts the selected items of the private cloud; a later paste moves them.
    /// </summary>
    internal class PrivateCutCommand : FileSystemContextCommand
    {
        /// <summary>
        /// The items cut last, until a paste moves them.
        /// </summary>
        internal static FileSystemItem[] CutItems { get; set; }

        public override string GetCommandKey()
        {
            return PredefinedCommands.Cut.Name();
        }

        protected override bool CanExecute(IFileSystemContext context)
        {
            var selected = context.GetSelectedItems();
            return selected != null && selected.Length != 0;
        }

        protected override Task Execute(string executionId, IFileSystemContext context)
        {
            // Replaces whatever an earlier cut stored, even items that were never pasted.
            CutItems = context.GetSelectedItems();
            return Task.FromResult(true);
        }
    }

    /// <summary>
    /// Moves the cut items into the selected folder, or into the current directory when no single
    /// folder is selected.
    /// </summary>
    internal class PrivatePasteCommand : FileSystemContextCommand
    {
        public override string GetCommandKey()
        {
            return PredefinedCommands.Paste.Name();
        }

        protected override bool CanExecute(IFileSystemContext context)
        {
            // Needs both stored items and a current directory, even when a selected folder would
            // be the target.
            return PrivateCutCommand.CutItems?.Length > 0 && context.GetCurrentDirectory() != null;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            var items = PrivateCutCommand.CutItems;
            var selected = context.GetSelectedItems();
            // Exactly one selected folder becomes the target. With two selected items, one
            // selected file or nothing selected, the items go to the current directory.
            var target = selected?.Length == 1 && selected[0] is DirectoryItem directory ? directory : context.GetCurrentDirectory();
            if (items == null || items.Length == 0 || target == null)
            {
                return;
            }

            try
            {
                // The cast assumes the context's file system is a GoujianwuFileSystem; any other
                // type throws here and is reported by the catch below.
                var result = await ((GoujianwuFileSystem)context.GetFileSystem()).Move(items, target, false);
                if (result.Success())
                {
                    PrivateCutCommand.CutItems = null;
                    await context.RefreshFileSystem();
                    context.GetViewService()?.NotifyInfo("移动成功");
                    SetExecutionData(executionId, new PasteExecutionData { IsFromCut = true, SourceItems = items });
                }
                else
                {
                    context.GetViewService()?.NotifyError("移动失败");
                }
            }
            catch (Exception ex)
            {
                Error(ex);
                context.GetViewService()?.NotifyError("移动失败");
            }
        }
    }
}
