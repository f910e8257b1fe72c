/*
 * Checks on a FakeFileSystem that a plain selection replaces the old one, an adding one collects
 * items within one listing, the private drive's service keeps one item and shows its details, and
 * project contents can be selected only when they can be saved. Most tests fill the fake's root,
 * build a FileSystemContext over it and open the root before calling Select. They then read the
 * selection back as id strings. The project test instead registers two fakes in the shared
 * SimpleContainer, which is why the class joins the Container collection.
 */
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.IoC.Extensions;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Services;
using Braletor.Goujianwu.UI.FileSystem.ViewModels;
using Braletor.Goujianwu.UI.Services.Private;
using Braletor.Goujianwu.UI.Services.Project;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// Which items a view may select and when a new selection replaces the old one.
    /// </summary>
    [Collection("Container")] // these register services in the one SimpleContainer
    public class SelectionTests
    {
        /// <summary>
        /// Puts the items under the fake's root before the context is built and the root opened, so
        /// they are in place when the root is read. Callers await it before any Select.
        /// </summary>
        private static async Task<FileSystemContext> OpenRoot(FakeFileSystem fileSystem, params FileSystemItem[] items)
        {
            fileSystem.With(fileSystem.Root, items);
            var context = new FileSystemContext(fileSystem);
            await context.OpenRootDirectory();
            return context;
        }

        [Fact]
        public async Task A_plain_selection_replaces_the_old_one()
        {
            var door = FakeFileSystem.File("door");
            var window = FakeFileSystem.File("window");
            var context = await OpenRoot(new FakeFileSystem(), door, window);

            // With adding false the second call drops door, so only window is expected.
            await context.Select(door, false);
            await context.Select(window, false);

            Assert.Equal(new[] { "window" }, context.GetSelectedItems().Select(item => item.Id.AsString()));
        }

        [Fact]
        public async Task An_adding_selection_keeps_the_old_one_in_the_same_listing()
        {
            var door = FakeFileSystem.File("door");
            var window = FakeFileSystem.File("window");
            var context = await OpenRoot(new FakeFileSystem(), door, window);

            await context.Select(door, false);
            await context.Select(window, true);
            // Adding door again neither removes it nor repeats it, so the list stays door, window
            // in that order.
            await context.Select(door, true);

            Assert.Equal(new[] { "door", "window" }, context.GetSelectedItems().Select(item => item.Id.AsString()));
        }

        [Fact]
        public async Task An_adding_selection_replaces_one_made_in_another_listing()
        {
            var selection = new BaseFileSystemSelectionService();
            var listing = new ListItemOptions();

            // Two separate ListItemOptions instances stand for two listings. Even with the adding
            // flag true, the service answers that the old selection must be cleared.
            Assert.True(await selection.ShouldClearSelection(new ListItemOptions(), listing, true, null));
        }

        [Fact]
        public async Task The_private_drive_selects_one_item_at_a_time()
        {
            var door = FakeFileSystem.File("door");
            var window = FakeFileSystem.File("window");
            var fileSystem = new FakeFileSystem();
            fileSystem.With(fileSystem.Root, door, window);
            // The private service is passed as the selection service, and IsSelecting is turned on
            // here, unlike in the details test.
            var context = new FileSystemContext(fileSystem, new PrivateFileSystemSelectionService(fileSystem)) { IsSelecting = true };
            await context.OpenRootDirectory();

            await context.Select(door, false);
            // The adding flag is true, yet the private service leaves only window selected.
            await context.Select(window, true);

            Assert.Equal(new[] { "window" }, context.GetSelectedItems().Select(item => item.Id.AsString()));
        }

        [Fact]
        public async Task The_private_drive_shows_the_detail_of_a_single_selected_file()
        {
            var door = FakeFileSystem.File("door");
            var fileSystem = new FakeFileSystem();
            fileSystem.With(fileSystem.Root, door);
            var context = new FileSystemContext(fileSystem, new PrivateFileSystemSelectionService(fileSystem));
            await context.OpenRootDirectory();

            await context.Select(door, false);

            // Assert.Same checks that the fake recorded this very item instance, and Single checks
            // that it did so exactly once.
            Assert.Same(door, fileSystem.ViewedDetails.Single());
        }

        [Fact]
        public async Task Project_contents_are_selectable_only_when_they_can_be_saved()
        {
            // Both fakes go into the one shared container before the selection service is created
            // and asked.
            var container = SimpleContainer.Container;
            container.Singleton<IConverter<ProjectContentEntity, FileSystemItem>>(new EditableContentConverter());
            container.Singleton<IProjectContentService>(new SavableWhenEditable());
            var selection = new ProjectFileSystemSelectionService();
            var editable = FakeFileSystem.File("editable");
            // Only this item carries CanEdit true. The locked item has no such value, and
            // ConvertBack's is-true test reads a missing value as false, so CanSave answers false
            // for it.
            editable.SetValue("CanEdit", true);
            var locked = FakeFileSystem.File("locked");

            Assert.True(await selection.CanSelect(editable));
            Assert.False(await selection.CanSelect(locked));
            // A null item is rejected too.
            Assert.False(await selection.CanSelect(null));
        }

        /// <summary>
        /// Maps an item back to a project content that is editable when the item says so.
        /// </summary>
        private class EditableContentConverter : IConverter<ProjectContentEntity, FileSystemItem>
        {
            /// <summary>
            /// Keeps the content's id and name on the new FileItem.
            /// </summary>
            public FileSystemItem Convert(ProjectContentEntity source) => new FileItem(source.Id) { Name = source.Name };

            /// <summary>
            /// The project id is fixed and the item's id becomes the content id. The pattern is
            /// true fails for a missing, null or non-bool value, so only a boxed true makes the
            /// content editable.
            /// </summary>
            public ProjectContentEntity ConvertBack(FileSystemItem target) =>
                new ProjectContentEntity(new EntityId("project"), target.Id) { Name = target.Name, CanEdit = target.GetValue("CanEdit") is true };
        }

        /// <summary>
        /// Saves what is editable; nothing else is asked of it here.
        /// </summary>
        private class SavableWhenEditable : IProjectContentService
        {
            /// <summary>
            /// Declared only to meet the interface; nothing here raises either event.
            /// </summary>
            public event System.EventHandler<EntityId> ContentChanged;

            public event System.EventHandler<ProjectContentPlacingIntoProjectEventArgs> ContentPlacingIntoProject;

            public Task<bool> CanSave(ProjectContentEntity content) => Task.FromResult(content.CanEdit);

            /// <summary>
            /// This and every member below throw NotSupportedException, so a test that reaches one
            /// fails at once instead of getting a made-up answer.
            /// </summary>
            public Task<Braletor.Goujianwu.Core.Interfaces.Model.ICategory> AggregateCategoryTree(EntityId projectId, int? depth) => throw new System.NotSupportedException();

            public Task<ProjectContentEntity> GetContent(EntityId projectId, EntityId contentId) => throw new System.NotSupportedException();

            public Task<System.Collections.Generic.IEnumerable<string>> GetContentNames(EntityId projectId, ListProjectContentCriteriaEntity criteria) => throw new System.NotSupportedException();

            public Task<ProjectContentEntityCollection> GetContents(EntityId projectId, ListProjectContentCriteriaEntity criteria) => throw new System.NotSupportedException();

            public Task<bool> LoadContent(ProjectContentEntity content, EntityId targetProjectId) => throw new System.NotSupportedException();

            public Task<bool> RenameContent(ProjectContentEntity content, string name) => throw new System.NotSupportedException();

            public Task<bool> SaveContent(ProjectContentEntity content, string filePath) => throw new System.NotSupportedException();
        }
    }
}
