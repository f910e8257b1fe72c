/*
 * Serves tests as an IFileSystem whose tree is built with With, which records each directory's
 * children and each child's parent. Listing filters the stored children by the options' Pattern
 * and notes every options object in Listings. GetParent answers from the parent map, ViewDetail
 * notes its item in ViewedDetails, and RaiseReset fires Reset for subscribed views. Delete, Rename
 * and Execute report success without changing anything, and MakeDirectory reports failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace UI.Tests
{
    /// <summary>
    /// A small store held in memory: directories by id with their children, items by id with their
    /// directory. Listing answers at once (the tasks are completed), so views over it have finished
    /// when their calls return.
    /// </summary>
    public class FakeFileSystem : IFileSystem
    {
        /// <summary>
        /// Children per directory id, replaced as a whole by each With call.
        /// </summary>
        private readonly Dictionary<EntityId, FileSystemItem[]> _children = new Dictionary<EntityId, FileSystemItem[]>();

        /// <summary>
        /// Parent per child id; a child passed under two directories keeps the later one.
        /// </summary>
        private readonly Dictionary<EntityId, DirectoryItem> _parents = new Dictionary<EntityId, DirectoryItem>();

        public FakeFileSystem()
        {
            Root = new DirectoryItem(new EntityId("root")) { Name = "root" };
            // An empty entry lets the root list successfully with no items instead of failing.
            _children[Root.Id] = new FileSystemItem[0];
        }

        public event EventHandler Reset;

        public List<ListItemOptions> Listings { get; } = new List<ListItemOptions>();

        public DirectoryItem Root { get; }

        public List<FileSystemItem> ViewedDetails { get; } = new List<FileSystemItem>();

        public static DirectoryItem Directory(string id) => new DirectoryItem(new EntityId(id)) { Name = id };

        /// <summary>
        /// The name gets an .rfa suffix while the id stays bare, so ids and names differ for files:
        /// File("window") is named window.rfa.
        /// </summary>
        public static FileItem File(string id) => new FileItem(new EntityId(id)) { Name = id + ".rfa" };

        /// <summary>
        /// Returns this for chaining; parent entries of children left out of a later call for the
        /// same directory stay in place.
        /// </summary>
        public FakeFileSystem With(DirectoryItem directory, params FileSystemItem[] children)
        {
            _children[directory.Id] = children;
            foreach (var child in children)
            {
                _parents[child.Id] = directory;
            }

            return this;
        }

        public void RaiseReset() => Reset?.Invoke(this, EventArgs.Empty);

        public Task<ResultWrapper<DirectoryItem>> GetRootDirectory() =>
            Task.FromResult(ResultWrapper<DirectoryItem>.CreateByBoolean(true, Root));

        /// <summary>
        /// recursive is ignored, so at most one parent comes back. The root and items never passed
        /// to With have no entry and get a failed result.
        /// </summary>
        public Task<ResultWrapper<DirectoryItem[]>> GetParent(FileSystemItem item, bool recursive = false) =>
            Task.FromResult(_parents.TryGetValue(item.Id, out var parent)
                ? ResultWrapper<DirectoryItem[]>.CreateByBoolean(true, new[] { parent })
                : ResultWrapper<DirectoryItem[]>.CreateByBoolean(false));

        public Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(DirectoryItem directory, ListItemOptions options)
        {
            // Recorded before the lookup, so failed listings show up too.
            Listings.Add(options);
            if (directory == null || !_children.TryGetValue(directory.Id, out var children))
            {
                return Task.FromResult(ResultWrapper<FileSystemItemCollectionEntity>.CreateByBoolean(false));
            }

            // Pattern is matched as a case-sensitive substring of Name, and a blank pattern keeps
            // everything; for children door.rfa and window.rfa, "win" keeps window.rfa only. The
            // total count equals the number matched, so there is no paging.
            var matching = children.Where(item => string.IsNullOrWhiteSpace(options.Pattern) || item.Name.Contains(options.Pattern)).ToArray();
            return Task.FromResult(ResultWrapper<FileSystemItemCollectionEntity>.CreateByBoolean(true,
                new FileSystemItemCollectionEntity(matching, matching.Length)));
        }

        public Task<ResultWrapper<bool>> CanDelete(FileSystemItem[] items) =>
            Task.FromResult(ResultWrapper<bool>.CreateByBoolean(true, items != null && items.Length > 0));

        public Task<ResultWrapper> Delete(EntityId[] itemIds) => Task.FromResult(ResultWrapper.CreateByBoolean(true));

        public Task<ResultWrapper> Execute(FileItem file) => Task.FromResult(ResultWrapper.CreateByBoolean(true));

        public Task<ResultWrapper<DirectoryItem>> MakeDirectory(EntityId parentId, string name) =>
            Task.FromResult(ResultWrapper<DirectoryItem>.CreateByBoolean(false));

        public Task<ResultWrapper> Rename(FileSystemItem item, string newName) => Task.FromResult(ResultWrapper.CreateByBoolean(true));

        public Task<ResultWrapper> ViewDetail(FileSystemItem item)
        {
            ViewedDetails.Add(item);
            return Task.FromResult(ResultWrapper.CreateByBoolean(true));
        }
    }
}
