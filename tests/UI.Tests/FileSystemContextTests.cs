/*
 * Drives FileSystemContext over FakeFileSystem trees built with With. After each step it checks
 * what the view exposes: current directory, items and their parents, total count, selection and
 * status. FakeFileSystem's tasks are already complete, so results can be checked as soon as each
 * call returns, even for the reset, which is not awaited.
 */
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.ViewModels;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// The tree a file-system view shows: which directory, which items, in what status.
    /// </summary>
    public class FileSystemContextTests
    {
        [Fact]
        public async Task Opening_a_directory_lists_its_items_under_it()
        {
            var doors = FakeFileSystem.Directory("doors");
            var door = FakeFileSystem.File("door");
            // doors is never listed under the root; ChangeDirectory is given the item directly.
            var fileSystem = new FakeFileSystem().With(doors, door, FakeFileSystem.Directory("old"));
            var context = new FileSystemContext(fileSystem);

            await context.ChangeDirectory(doors);

            Assert.Same(doors, context.GetCurrentDirectory());
            // Items come back in the order given to With, the subdirectory included; ids are
            // compared because file names carry .rfa.
            Assert.Equal(new[] { "door", "old" }, context.GetItems().Select(item => item.Id.AsString()));
            Assert.All(context.GetItems(), item => Assert.Same(doors, item.Parent));
            // The total count is the count the listing reported, two here.
            Assert.Equal(2, context.GetItemsTotalCount());
        }

        [Fact]
        public async Task Opening_a_directory_drops_the_selection()
        {
            var doors = FakeFileSystem.Directory("doors");
            var door = FakeFileSystem.File("door");
            var fileSystem = new FakeFileSystem();
            fileSystem.With(fileSystem.Root, doors).With(doors, door);
            var context = new FileSystemContext(fileSystem);
            await context.OpenRootDirectory();
            // false here, while OperationTests passes true when it selects several items.
            await context.Select(doors, false);

            await context.ChangeDirectory(doors);

            Assert.Empty(context.GetSelectedItems());
        }

        [Fact]
        public async Task A_keyword_lists_the_matches_in_search_status_and_is_kept_across_directories()
        {
            var doors = FakeFileSystem.Directory("doors");
            var fileSystem = new FakeFileSystem()
                .With(doors, FakeFileSystem.File("door"), FakeFileSystem.File("window"));
            var context = new FileSystemContext(fileSystem);

            // The keyword is set before moving and is sent with the listing as its pattern: win
            // matches window.rfa and not door.rfa.
            context.SetSearchKeyword("win");
            await context.ChangeDirectory(doors);

            Assert.Equal(FileSystemStatus.Searching, context.GetCurrentStatus());
            Assert.True(context.IsInSearchMode);
            Assert.Equal(new[] { "window" }, context.GetItems().Select(item => item.Id.AsString()));
        }

        [Fact]
        public async Task A_file_type_other_than_all_puts_the_view_in_file_type_status()
        {
            var context = new FileSystemContext(new FakeFileSystem());
            await context.OpenRootDirectory();

            // File type 1 counts as filtering; going back to 0, all types, returns the view to
            // Normal.
            await context.FilterByFileType(1);
            var filtered = context.GetCurrentStatus();
            await context.FilterByFileType(0);

            Assert.Equal(FileSystemStatus.FileTypeFiltering, filtered);
            Assert.Equal(FileSystemStatus.Normal, context.GetCurrentStatus());
            Assert.False(context.IsInFileTypeMode);
        }

        [Fact]
        public async Task Removed_items_leave_the_listing_and_the_selection()
        {
            var door = FakeFileSystem.File("door");
            var window = FakeFileSystem.File("window");
            var fileSystem = new FakeFileSystem();
            fileSystem.With(fileSystem.Root, door, window);
            var context = new FileSystemContext(fileSystem);
            await context.OpenRootDirectory();
            await context.Select(door, false);

            // RemoveItems works on the view's own list: the store still holds door as a child of
            // the root.
            context.RemoveItems(new FileSystemItem[] { door });

            Assert.Equal(new[] { "window" }, context.GetItems().Select(item => item.Id.AsString()));
            // The total count drops from 2 to 1 with the removal.
            Assert.Equal(1, context.GetItemsTotalCount());
            Assert.Empty(context.GetSelectedItems());
        }

        [Fact]
        public async Task A_reset_store_is_shown_again_from_its_root()
        {
            var doors = FakeFileSystem.Directory("doors");
            var fileSystem = new FakeFileSystem();
            fileSystem.With(fileSystem.Root, doors).With(doors, FakeFileSystem.File("door"));
            var context = new FileSystemContext(fileSystem);
            await context.ChangeDirectory(doors);

            // Not awaited: the view is expected to reopen the root from its Reset handler, and the
            // completed tasks let it finish before the asserts.
            fileSystem.RaiseReset();

            Assert.Same(fileSystem.Root, context.GetCurrentDirectory());
            Assert.Equal(new[] { "doors" }, context.GetItems().Select(item => item.Id.AsString()));
        }

        [Fact]
        public async Task Updating_an_item_sets_the_listed_item()
        {
            var door = FakeFileSystem.File("door");
            var fileSystem = new FakeFileSystem();
            fileSystem.With(fileSystem.Root, door);
            var context = new FileSystemContext(fileSystem);
            await context.OpenRootDirectory();

            // A new FileItem with the same id, not the listed instance: the view is expected to
            // find its item by id and set the named property on it.
            context.UpdateItem(FakeFileSystem.File("door"), nameof(FileSystemItem.Name), "gate.rfa");

            Assert.Equal("gate.rfa", context.GetItems().Single().Name);
        }
    }
}
