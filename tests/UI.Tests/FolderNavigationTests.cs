/*
 * Checks a round trip through commands held by one CommandProvider: FavoriteNavUpCommand
 * registered under NavUp, and Open put in by FileDefaultOperationService's constructor. Opening
 * the selected folder lists its contents and tells the handler registered under Open's name which
 * directory was opened. NavUp then returns the view to the root, whose parent link
 * FakeFileSystem's GetParent supplies.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using Braletor.Goujianwu.UI.FileSystem.ViewModels;
using Braletor.Goujianwu.UI.Services;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// Into a folder and back up, with the commands a library page's provider holds: Open from the default
    /// (double-click) operation service, NavUp as the private page registers it.
    /// </summary>
    public class FolderNavigationTests
    {
        [Fact]
        public async Task Open_changes_into_the_selected_folder_and_NavUp_goes_back_to_its_parent()
        {
            var doors = FakeFileSystem.Directory("doors");
            var fileSystem = new FakeFileSystem();
            fileSystem.With(fileSystem.Root, doors).With(doors, FakeFileSystem.File("door"));
            var context = new FileSystemContext(fileSystem);
            await context.OpenRootDirectory();
            var opened = new List<ExecutionData>();
            var provider = new CommandProvider()
                .RegisterCommand<FavoriteNavUpCommand>(PredefinedCommands.NavUp)
                .RegisterCommandExecutedHandler(PredefinedCommands.Open.Name(), new Recorder(opened));
            // Kept only for its constructor, which the test expects to register Open with the
            // provider.
            new FileDefaultOperationService(provider);
            await context.Select(doors, false);

            // Neither Execute is awaited; the completed tasks of FakeFileSystem let each finish
            // before the next line.
            provider.GetCommandByKey(PredefinedCommands.Open).Execute(context);
            // Captured before NavUp replaces the listing.
            var inside = context.GetItems().Select(item => item.Id.AsString()).ToArray();
            provider.GetCommandByKey(PredefinedCommands.NavUp).Execute(context);

            Assert.Equal(new[] { "door" }, inside);
            // The handler gets the very DirectoryItem that was selected.
            Assert.Same(doors, Assert.IsType<OpenDirectoryExecutionData>(Assert.Single(opened)).TargetDirectory);
            Assert.Same(fileSystem.Root, context.GetCurrentDirectory());
            Assert.Equal(new[] { "doors" }, context.GetItems().Select(item => item.Id.AsString()));
        }

        private class Recorder : IExecutionDataHandler
        {
            private readonly List<ExecutionData> _handled;

            public Recorder(List<ExecutionData> handled) => _handled = handled;

            /// <summary>
            /// Only the data is kept; the context is ignored.
            /// </summary>
            public void Handle(ExecutionData data, IFileSystemContext context) => _handled.Add(data);
        }
    }
}
