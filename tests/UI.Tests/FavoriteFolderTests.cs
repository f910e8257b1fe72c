/*
 * Runs the favourites stack against real folders under the temporary directory. UseFavorites fills
 * the shared SimpleContainer with the Goujianwu services, the Revit class giving one library root,
 * a dispatcher that runs actions inline, and LocalContentConverter. Each test then works through
 * FavoriteFileSystem inside a FileSystemContext, or calls the content service and converter
 * directly, and deletes its folders as part of the scenario or to clean up. Picker turns the
 * notice a command shows into the awaited result of Notice, which is how the asynchronous command
 * is waited for.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Favorite;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Services.Extensions;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.IoC.Extensions;
using Braletor.Goujianwu.Tools.IoC.Interfaces;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Converters;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.ViewModels;
using Braletor.Goujianwu.UI.Services.FileSystems;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// 添加文件夹 of the local library (本地磁盘构件): FavoriteMakeDirectoryCommand over the favourites' file system and
    /// FavoriteContentService, with one of Revit's library paths among the roots.
    /// </summary>
    [Collection("Container")] // these register services in the one SimpleContainer
    public class FavoriteFolderTests
    {
        [Fact]
        public async Task A_folder_already_among_the_roots_is_not_added_again()
        {
            // A fresh folder per run under a common parent, so roots added by earlier runs point
            // elsewhere.
            var folders = Path.Combine(Path.GetTempPath(), "ui-tests-favorites", Guid.NewGuid().ToString("N"));
            // FullName gives the absolute path; listed ids carry a trailing separator, hence
            // EnsureDirectorySeparator in the checks below.
            var libA = Directory.CreateDirectory(Path.Combine(folders, "libA")).FullName;
            var revitLibrary = Directory.CreateDirectory(Path.Combine(folders, "China")).FullName;
            var container = UseFavorites(revitLibrary);
            var view = new Picker { Picked = libA };
            // The view is what the command asks for the folder to add and what it reports the
            // outcome to.
            var context = new FileSystemContext(new FavoriteFileSystem(), null, view);
            var command = new FavoriteMakeDirectoryCommand();

            // The second run picks the same folder, already a root after the first, so the command
            // must report 文件夹已经存在 instead of adding it again.
            Assert.Equal("添加文件夹成功", await view.Notice(() => command.Execute(context)));
            Assert.Equal("文件夹已经存在", await view.Notice(() => command.Execute(context)));

            // The listing after both runs holds libA exactly once.
            Assert.Single(context.GetItems(), item => libA.EnsureDirectorySeparator().Equals(item.Id.Value));
            var service = container.GetService<IFavoriteContentService>();
            // With libA already a root, CanCreateDirectory for it under an empty-id parent must
            // answer false.
            Assert.False((await service.CanCreateDirectory(new FavoriteDirectoryEntity(""), new FavoriteDirectoryEntity(libA))).Data);
            // Removing the root again must report success before the folders are deleted.
            Assert.True((await service.DeleteContent(new FavoriteDirectoryEntity(libA))).Ok());
            Directory.Delete(folders, true);
        }

        /// <summary>
        /// A favourite folder that was deleted from disk after it was listed: opening it shows no items (the
        /// listing fails) instead of throwing.
        /// </summary>
        [Fact]
        public async Task A_favourite_folder_gone_from_disk_opens_empty()
        {
            var folders = Path.Combine(Path.GetTempPath(), "ui-tests-favorites", Guid.NewGuid().ToString("N"));
            var revitLibrary = Directory.CreateDirectory(Path.Combine(folders, "China")).FullName;
            UseFavorites(revitLibrary);
            var context = new FileSystemContext(new FavoriteFileSystem());
            // The root listing is built from GetLocalContentRoots, so it holds the one library
            // folder.
            await context.OpenRootDirectory();
            var china = (DirectoryItem)Assert.Single(context.GetItems(), item => revitLibrary.EnsureDirectorySeparator().Equals(item.Id.Value));
            // Deleted only after the listing, so china is an entry for a folder no longer on disk.
            Directory.Delete(folders, true);

            // The listing for the vanished folder fails; the test expects this to leave the view
            // empty rather than throw.
            await context.ChangeDirectory(china);

            Assert.Empty(context.GetItems());
        }

        /// <summary>
        /// A favourite file found by the content service and deleted from disk before it is converted for the
        /// listing still becomes an entry, of size 0.
        /// </summary>
        [Fact]
        public async Task A_favourite_file_gone_from_disk_is_listed_with_size_0()
        {
            var folders = Path.Combine(Path.GetTempPath(), "ui-tests-favorites", Guid.NewGuid().ToString("N"));
            var revitLibrary = Directory.CreateDirectory(Path.Combine(folders, "China")).FullName;
            var door = Path.Combine(revitLibrary, "Door.rfa");
            File.WriteAllText(door, "door");
            var container = UseFavorites(revitLibrary);
            // LookUp takes the file's path as its id; the entity is fetched while the file still
            // exists.
            var content = (await container.GetService<IFavoriteContentService>().LookUp(new EntityId(door))).Data;
            Directory.Delete(folders, true);

            // The converter resolves to LocalContentConverter as registered in UseFavorites.
            var item = await container.GetService<IAsyncConverter<FavoriteContentEntity, FileSystemItem>>().ConvertAsync(content);

            Assert.Equal(0L, Assert.IsType<FileItem>(item).Size);
        }

        /// <summary>The favourites' services in the container, with Revit's library at the given path.</summary>
        private static IContainer UseFavorites(string revitLibrary)
        {
            // The container is one static instance shared by every test in the Container
            // collection; each call registers again with the library path of the calling test.
            var container = SimpleContainer.Container;
            container.UseGoujianwuServices();
            container.Singleton<IRevitInfoService>(new Revit(revitLibrary));
            // CheckAccess answering false, together with inline invoke, means code that dispatches
            // to the UI thread runs its action straight away on the calling thread.
            container.Singleton<IDispatcherService>(new OffTheUiThread());
            container.Register<IAsyncConverter<FavoriteContentEntity, FileSystemItem>>(() => new LocalContentConverter());
            return container;
        }

        /// <summary>The folder picker answers with the picked folder; the notice shown ends the command.</summary>
        private class Picker : IFileSystemViewService
        {
            private TaskCompletionSource<string> _notice;

            public string Picked { get; set; }

            public async Task<string> Notice(Action run)
            {
                // RunContinuationsAsynchronously keeps the awaiting test from resuming inside
                // NotifyInfo or NotifyError on the command's own call stack.
                _notice = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
                run();
                // Waits up to ten seconds for a notice; on timeout it gives null, so a command
                // that never reports fails the assertion instead of hanging. TrySetResult keeps
                // only the first notice of a run.
                return await Task.WhenAny(_notice.Task, Task.Delay(10000)) == _notice.Task ? _notice.Task.Result : null;
            }

            /// <summary>
            /// Every run gets the same folder.
            /// </summary>
            public Task<string> SelectLocalDirectory() => Task.FromResult(Picked);

            public void NotifyError(string text) => _notice.TrySetResult(text);

            public void NotifyInfo(string text) => _notice.TrySetResult(text);

            /// <summary>
            /// Members these tests do not use throw, so any unexpected call shows up as a failure.
            /// </summary>
            public Task<EntityId> BrowseDirectory() => throw new NotSupportedException();

            public Task<T> PromptForInput<T>(T obj) => throw new NotSupportedException();

            public Task<string[]> SelectLocalFiles() => throw new NotSupportedException();

            public Task<bool> ShowMessageDialog(MessageDialogData data) => throw new NotSupportedException();
        }

        /// <summary>Revit as far as the favourites ask it: one library path.</summary>
        private class Revit : IRevitInfoService
        {
            private readonly string _library;

            public Revit(string library) => _library = library;

            /// <summary>
            /// Empty accessors drop subscriptions; these events are never raised.
            /// </summary>
            public event EventHandler ProjectChanged { add { } remove { } }

            public event EventHandler<EntityId> ProjectClosed { add { } remove { } }

            public event EventHandler<EntityId> ProjectOpen { add { } remove { } }

            /// <summary>
            /// One root whose path is the folder given to the constructor.
            /// </summary>
            public Task<ResultWrapper<FavoriteContentRootEntity[]>> GetLocalContentRoots() =>
                Task.FromResult(ResultWrapper<FavoriteContentRootEntity[]>.CreateByBoolean(true,
                    new[] { new FavoriteContentRootEntity { Path = _library, Alias = "China" } }));

            public Task<ResultWrapper> AddLocalContentRoot(FavoriteContentRootEntity root) => throw new NotSupportedException();

            public Task<ResultWrapper<ICategory>> GetCategoryById(EntityId id) => throw new NotSupportedException();

            public Task<ResultWrapper<ICategory>> GetCategoryTree(int depth) => throw new NotSupportedException();

            public Task<ResultWrapper<ProjectEntity>> GetCurrentProject() => throw new NotSupportedException();

            public Task<ResultWrapper<ProjectEntity[]>> GetOpenProjects(bool familyProjectIncluded = true) => throw new NotSupportedException();

            public Task<ResultWrapper<ProjectEntity>> GetProject(EntityId id) => throw new NotSupportedException();

            public Task<ResultWrapper> RemoveLocalContentRoot(FavoriteContentRootEntity root) => throw new NotSupportedException();
        }

        private class OffTheUiThread : IDispatcherService
        {
            public bool CheckAccess() => false;

            public void DispatcherInvoke(Action action) => action();

            public T DispatcherInvoke<T>(Func<T> func) => func();
        }
    }
}
