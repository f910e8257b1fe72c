/*
 * Checks how SelectionOperationService picks an operation list from the current selection.
 * RecordingOperationService overrides each per-shape getter to record a label and return null. The
 * local Chosen rebuilds the selection, calls GetOperations and reads the label back. The asserts
 * cover no selection, one file, one directory, several files, several directories and a mix.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using Braletor.Goujianwu.UI.FileSystem.ViewModels;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// Which list of operations a view offers for what is selected. The lists themselves hold WPF
    /// brushes and icons, which Mono cannot load, so the test records which list was asked for.
    /// </summary>
    public class OperationTests
    {
        [Fact]
        public async Task The_operations_follow_the_kind_and_number_of_selected_items()
        {
            var door = FakeFileSystem.File("door");
            var window = FakeFileSystem.File("window");
            var doors = FakeFileSystem.Directory("doors");
            var windows = FakeFileSystem.Directory("windows");
            var fileSystem = new FakeFileSystem();
            fileSystem.With(fileSystem.Root, door, window, doors, windows);
            var context = new FileSystemContext(fileSystem);
            await context.OpenRootDirectory();
            // One service is reused; each Chosen call overwrites its label.
            var operations = new RecordingOperationService();

            async Task<string> Chosen(params FileSystemItem[] selected)
            {
                // Cleared first so items from the previous case do not stay selected.
                await context.SelectionService.ClearSelection();
                foreach (var item in selected)
                {
                    // true lets the selection grow: the files case needs door and window selected
                    // together.
                    await context.Select(item, true);
                }

                await operations.GetOperations(context);
                return operations.Chosen;
            }

            Assert.Equal("none", await Chosen());
            Assert.Equal("file door", await Chosen(door));
            Assert.Equal("directory doors", await Chosen(doors));
            Assert.Equal("files", await Chosen(door, window));
            Assert.Equal("directories", await Chosen(doors, windows));
            // One file and one directory selected together fall to the mixed-items list.
            Assert.Equal("items", await Chosen(door, doors));
        }

        public class RecordingOperationService : SelectionOperationService
        {
            /// <summary>
            /// An empty provider is enough, as no operations are built.
            /// </summary>
            public RecordingOperationService() : base(new CommandProvider())
            {
            }

            public string Chosen { get; private set; }

            private Task<OperationEntity[]> Choose(string chosen)
            {
                Chosen = chosen;
                // The test reads only Chosen, not the returned array.
                return Task.FromResult((OperationEntity[])null);
            }

            protected override Task<OperationEntity[]> GetNoneOperations(IFileSystemContext context) => Choose("none");

            /// <summary>
            /// The expected label file door relies on the id formatting as its bare text.
            /// </summary>
            protected override Task<OperationEntity[]> GetSingleFileOperations(FileItem file, IFileSystemContext context) => Choose("file " + file.Id);

            protected override Task<OperationEntity[]> GetSingleDirectoryOperations(DirectoryItem directory, IFileSystemContext context) => Choose("directory " + directory.Id);

            protected override Task<OperationEntity[]> GetMultiFilesOperations(IFileSystemContext context) => Choose("files");

            protected override Task<OperationEntity[]> GetMultiDirectoriesOperations(IFileSystemContext context) => Choose("directories");

            protected override Task<OperationEntity[]> GetMultiItemsOperations(IFileSystemContext context) => Choose("items");
        }
    }
}
