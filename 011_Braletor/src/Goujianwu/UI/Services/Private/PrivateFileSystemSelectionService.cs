/*
 * Handles selection in the private file list. Every new listing clears the selection. When the
 * selection settles on exactly one file, its detail view opens; otherwise the detail view closes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;

namespace Braletor.Goujianwu.UI.Services.Private
{
    [ImplementLog]
    internal class PrivateFileSystemSelectionService : BaseFileSystemSelectionService
    {
        public PrivateFileSystemSelectionService(IFileSystem fileSystem)
        {
            FileSystem = fileSystem;
        }

        private IFileSystem FileSystem { get; }

        IViewService ViewService => Container.GetService<IViewService>();

        public override Task<bool> ShouldClearSelection(ListItemOptions newOptions, ListItemOptions oldOptions,
            bool isAdding, IFileSystemContext context)
        {
            // Always true, whatever the options are and whether items are being added.
            return Task.FromResult(true);
        }

        protected override async void OnSelectionChanged(EntityId id, IFileSystemContext context)
        {
            base.OnSelectionChanged(id, context);
            // Skipped while a selection is still in progress, so the detail pane is not reloaded
            // for each intermediate change.
            if (context.IsSelecting)
            {
                return;
            }
            if (Selection.Count == 1 && Selection.First() is FileItem fileItem)
            {
                await FileSystem.ViewDetail(fileItem);
            }
            else
            {
                // Reached for an empty selection, for several items, or for one item that is not a
                // FileItem.
                ViewService.CloseDetail();
            }
        }
    }
}
