/*
 * Manages a favorites tree of .rfa files and folders under one virtual root. The tree's roots are
 * directories kept in a local JSON config file plus read-only roots reported by the Revit info
 * service. GetContents resolves the parent id through LookUp and then either returns the root list
 * itself or runs regex file and directory searches, which are sorted and paged. CreateDirectory
 * and DeleteContent only add or remove root entries in the config file, each after its Can...
 * check passes; nothing on disk is created or removed. Services and the storage object are
 * resolved lazily and cached in fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Favorite;
using Braletor.Goujianwu.Core.Folders;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Duplex;
using Braletor.Goujianwu.Tools.Events;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.Storage;

namespace Braletor.Goujianwu.Services.Services
{
    /// <summary>
    /// Every public operation catches its own exceptions, logs them through Error and returns a
    /// failed ResultWrapper with the message. GetContents is the exception to this: on error it
    /// still reports success with the root list.
    /// </summary>
    class FavoriteContentService : LogObject, IFavoriteContentService
    {
        private IConverter<FavoriteContentEntity, string> _contentPathConverter;
        private IConverter<FavoriteContentEntity, FileSystemInfo> _converter;
        private IDispatcherService _dispatcherService;
        private FavoriteDirectoryEntity _favoriteRootContentDirectory;
        private JsonFileStorage<List<FavoriteContentRootEntity>> _localContentRootStorage;
        private IRevitInfoService _revitInfoService;

        /// <summary>
        /// Each service property below resolves its dependency from Container on first access and
        /// caches it in the matching field.
        /// </summary>
        private IConverter<FavoriteContentEntity, string> ContentPathConverter =>
            _contentPathConverter ?? (_contentPathConverter = Container.GetService<IConverter<FavoriteContentEntity, string>>());

        private IConverter<FavoriteContentEntity, FileSystemInfo> Converter =>
            _converter ?? (_converter = Container.GetService<IConverter<FavoriteContentEntity, FileSystemInfo>>());

        private IDispatcherService DispatcherService =>
            _dispatcherService ?? (_dispatcherService = Container.GetService<IDispatcherService>());

        /// <summary>
        /// The virtual top node is built over an empty path. InnerLookUp returns this same instance
        /// for any id whose string form is empty, and its Id is what GetRootId hands out.
        /// </summary>
        private FavoriteDirectoryEntity FavoriteRootContentDirectory =>
            _favoriteRootContentDirectory ?? (_favoriteRootContentDirectory = new FavoriteDirectoryEntity(string.Empty) { Name = "载入构件" });

        private IRevitInfoService RevitInfoService =>
            _revitInfoService ?? (_revitInfoService = Container.GetService<IRevitInfoService>());

        #region Implementation of IFavoriteContentService

        /// <summary>
        /// Fails with false if the root id or the root listing cannot be obtained. PhysicalPath is
        /// compared with ordinal, case-sensitive string equality, so "D:\Lib" and "d:\lib" count as
        /// different roots.
        /// </summary>
        public async Task<ResultWrapper<bool>> CanCreateDirectory(FavoriteDirectoryEntity parent, FavoriteDirectoryEntity directory)
        {
            try
            {
                var rootIdResult = await GetRootId();
                if (rootIdResult.Ok())
                {
                    // Listing under the virtual root with no keyword returns the combined local
                    // and Revit root list, unpaged.
                    var rootItemsResult = await GetContents(new ListFavoriteContentCriteriaEntity
                    {
                        Parent = rootIdResult.Data,
                    });
                    if (rootItemsResult.Ok())
                    {
                        // Creation is allowed when adding under the virtual root while no roots
                        // exist, or when every existing root (the design application's too) has a
                        // different path.
                        return ResultWrapper<bool>.CreateByBoolean(true,
                            parent.Id == rootIdResult.Data && rootItemsResult.Data.Count == 0 ||
                            rootItemsResult.Data.All(x => x.PhysicalPath != directory.PhysicalPath));
                    }
                }
                return ResultWrapper<bool>.CreateByBoolean(false, false);
            }
            catch (Exception e)
            {
                Error(e);
                return ResultWrapper<bool>.CreateByBoolean(false, false, e.Message);
            }
        }

        /// <summary>
        /// Only a root entry itself is deletable. For a root, non-recursive GetParents finds no
        /// parent, so it inserts the virtual root first. For anything deeper, it returns just the
        /// immediate real parent. Example: root C:\A gives [virtual root] and is deletable, while
        /// C:\A\B gives [C:\A] and is not.
        /// </summary>
        public async Task<ResultWrapper<bool>> CanDelete(FavoriteContentEntity content)
        {
            try
            {
                var rootIdResult = await GetRootId();
                if (rootIdResult.Ok())
                {
                    // Content outside every root makes GetParents fail, and that reason is passed
                    // on.
                    var htOrLResult = await GetParents(content, false);
                    if (htOrLResult.Ok())
                    {
                        if (htOrLResult.Data.FirstOrDefault()?.Id == rootIdResult.Data)
                        {
                            return ResultWrapper<bool>.CreateByBoolean(true, true);
                        }
                        return ResultWrapper<bool>.CreateByBoolean(true, false);
                    }
                    return ResultWrapper<bool>.CreateByBoolean(false, false, htOrLResult.Reason);
                }
                return ResultWrapper<bool>.CreateByBoolean(false, false, rootIdResult.Reason);
            }
            catch (Exception e)
            {
                Error(e);
                return ResultWrapper<bool>.CreateByBoolean(false, false, e.Message);
            }
        }

        public event EventHandler<GeneralChangedEventArgs<FavoriteContentEntity>> ContentChanged;

        /// <summary>
        /// Records the directory as a new local root with its path and name as alias, then rewrites
        /// the whole config list. The directory passed in is returned as the result, and
        /// ContentChanged is not raised here.
        /// </summary>
        public async Task<ResultWrapper<FavoriteDirectoryEntity>> CreateDirectory(FavoriteDirectoryEntity parent,
            FavoriteDirectoryEntity directory)
        {
            try
            {
                var canResult = await CanCreateDirectory(parent, directory);
                if (canResult.Ok() && canResult.Data)
                {
                    // The roots list read here is mutated and stored back whole, so this
                    // read-add-store sequence must stay together.
                    var roots = await GetLocalContentRoots();
                    var root = new FavoriteContentRootEntity
                    {
                        Path = directory.PhysicalPath,
                        Alias = directory.Name
                    };
                    roots.Add(root);
                    GetLocalContentRootStorage().Store(roots);
                    return ResultWrapper<FavoriteDirectoryEntity>.CreateByBoolean(true, directory);
                }
                return ResultWrapper<FavoriteDirectoryEntity>.CreateByBoolean(false, null);
            }
            catch (Exception e)
            {
                Error(e);
                return ResultWrapper<FavoriteDirectoryEntity>.CreateByBoolean(false, null, e.Message);
            }
        }

        /// <summary>
        /// Revit roots also pass CanDelete but are not in the local config, so for them this method
        /// returns "not found". Matching is ordinal on the exact path, and only the config entry is
        /// removed.
        /// </summary>
        public async Task<ResultWrapper> DeleteContent(FavoriteContentEntity content)
        {
            try
            {
                var canResult = await CanDelete(content);
                if (canResult.Ok() && canResult.Data)
                {
                    var roots = await GetLocalContentRoots();
                    var root = roots.FirstOrDefault(r => r.Path == content.PhysicalPath);
                    if (root != default(FavoriteContentRootEntity))
                    {
                        roots.Remove(root);
                        GetLocalContentRootStorage().Store(roots);
                        return ResultWrapper.CreateByBoolean(true);
                    }
                    return ResultWrapper.CreateByBoolean(false, "The given content not found");
                }
                return ResultWrapper.CreateByBoolean(false, "The given content cannot be deleted");
            }
            catch (Exception e)
            {
                Error(e);
                return ResultWrapper.CreateByBoolean(false, e.Message);
            }
        }

        /// <summary>
        /// Returns failure when the parent id cannot be resolved. It also returns failure when the
        /// id resolves to a file rather than a directory, with the lookup's reason.
        /// </summary>
        public async Task<ResultWrapper<FavoriteContentCollectionEntity>> GetContents(
            ListFavoriteContentCriteriaEntity criteria)
        {
            try
            {
                var rootResult = await GetRootId();
                if (rootResult.Ok())
                {
                    var lookupResult = await LookUp(criteria.Parent);
                    if (lookupResult.Ok())
                    {
                        var directory = lookupResult.Data as FavoriteDirectoryEntity;
                        if (directory != null)
                        {
                            // Example: keyword "door wood" yields ".*(?=.*door)(?=.*wood).*". Two
                            // spaces in a row produce an empty lookahead, which matches anything.
                            var hasKeyword = !string.IsNullOrWhiteSpace(criteria.Keyword);
                            // The keyword is split on single spaces and each word becomes a
                            // lookahead, so every word must appear somewhere in the name in any
                            // order; words are inserted raw, so regex metacharacters in them act
                            // as pattern syntax. The criteria store a null keyword as empty, which
                            // matches every name.
                            var directoryKeyword = ".*" + string.Join("", criteria.Keyword.Split(' ').Select(word => "(?=.*" + word + ")")) + ".*";
                            // Files must additionally end in rfa in any letter case after one more
                            // character.
                            var fileKeyword = directoryKeyword + ".(r|R)(f|F)(a|A)$";
                            // Without a keyword only the directory's immediate children are
                            // listed. With one, the whole subtree is searched.
                            var searchOption = hasKeyword ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

                            // A real directory is searched directly, paged by the criteria's
                            // Offset and Count.
                            if (directory.Id != rootResult.Data)
                            {
                                var tasks = new List<SearchTask>
                                {
                                    new SearchTask(new DirectoryInfo(directory.PhysicalPath), SearchType.File, fileKeyword, searchOption)
                                };
                                if (criteria.DirectoryIncluded)
                                {
                                    tasks.Add(new SearchTask(new DirectoryInfo(directory.PhysicalPath), SearchType.Directory, directoryKeyword, searchOption));
                                }

                                return ResultWrapper<FavoriteContentCollectionEntity>.CreateByBoolean(true, Search(tasks, criteria));
                            }
                            // At the virtual root with a keyword, every local and Revit root is
                            // searched recursively and the results merged into one paged
                            // collection.
                            var rootContents = await ListRootContents();
                            if (hasKeyword)
                            {
                                var tasks = rootContents.SelectMany(root =>
                                {
                                    var list = new List<SearchTask>
                                    {
                                        new SearchTask(new DirectoryInfo(root.PhysicalPath), SearchType.File, fileKeyword, searchOption)
                                    };
                                    if (criteria.DirectoryIncluded)
                                    {
                                        list.Add(new SearchTask(new DirectoryInfo(root.PhysicalPath), SearchType.Directory, directoryKeyword, searchOption));
                                    }

                                    return list;
                                });
                                return ResultWrapper<FavoriteContentCollectionEntity>.CreateByBoolean(true, Search(tasks, criteria));
                            }
                            // Without a keyword the root list itself is returned, ignoring Offset
                            // and Count.
                            return ResultWrapper<FavoriteContentCollectionEntity>.CreateByBoolean(true, rootContents, "success");
                        }
                    }
                    return ResultWrapper<FavoriteContentCollectionEntity>.CreateByBoolean(false, null, lookupResult.Reason);
                }
                return ResultWrapper<FavoriteContentCollectionEntity>.CreateByBoolean(false, null, rootResult.Reason);
            }
            catch (Exception e)
            {
                Error(e);
                // Any exception in lookup or search still yields the root list flagged as success,
                // with the exception message as reason.
                var rootContents = await ListRootContents();
                return ResultWrapper<FavoriteContentCollectionEntity>.CreateByBoolean(true, rootContents, e.Message);
            }
        }

        /// <summary>
        /// Returns the directories between the content and the root that contains it. Non-recursive
        /// gives the immediate parent only, or just the virtual root when the content is itself a
        /// root. Recursive gives the virtual root followed by the chain from outermost to
        /// innermost.
        /// </summary>
        public async Task<ResultWrapper<FavoriteDirectoryEntity[]>> GetParents(FavoriteContentEntity content, bool recursive)
        {
            try
            {
                var rootFavoriteDirectories = await ListRootContents();
                // Root matching is case-insensitive via ToLower and needs a separator boundary.
                // Example: root "c:\lib" matches "c:\lib\x.rfa", since index 6 is '\', but not
                // "c:\library\x.rfa", since index 6 is 'r'. Local roots precede Revit roots in the
                // list, so the first matching root wins.
                var matchedRoot = rootFavoriteDirectories.FirstOrDefault(r =>
                {
                    var rootPath = r.PhysicalPath.ToLower();
                    var targetPath = content.PhysicalPath.ToLower();
                    return targetPath.StartsWith(rootPath) &&
                           (rootPath.Length == targetPath.Length ||
                            targetPath[rootPath.TrimEnd(Path.DirectorySeparatorChar).Length] == Path.DirectorySeparatorChar);
                });
                if (matchedRoot != null)
                {
                    // The file-system walk and conversions run on the thread pool.
                    return await Task.Run(() =>
                    {
                        var fileSystemInfos = new List<DirectoryInfo>();
                        GetParents(Converter.Convert(content), Converter.Convert(matchedRoot) as DirectoryInfo,
                            recursive, fileSystemInfos);
                        var parents =
                            fileSystemInfos.Select(directory => Converter.ConvertBack(directory)).Cast<FavoriteDirectoryEntity>()
                                .ToList();
                        // Recursive example: root C:\A and content C:\A\B\c.rfa give [virtual
                        // root, C:\A, C:\A\B].
                        if (parents.Count == 0 || recursive)
                        {
                            parents.Insert(0, FavoriteRootContentDirectory);
                        }
                        return ResultWrapper<FavoriteDirectoryEntity[]>.CreateByBoolean(true, parents.ToArray());
                    });
                }
                return ResultWrapper<FavoriteDirectoryEntity[]>.CreateByBoolean(false, null, "The content does not belong to any root");
            }
            catch (Exception e)
            {
                Error(e);
                return ResultWrapper<FavoriteDirectoryEntity[]>.CreateByBoolean(false, null, e.Message);
            }
        }

        /// <summary>
        /// Completes synchronously and always succeeds, since the virtual root is fixed.
        /// </summary>
        public Task<ResultWrapper<EntityId>> GetRootId()
        {
            return Task.FromResult(ResultWrapper<EntityId>.CreateByBoolean(true, FavoriteRootContentDirectory.Id));
        }

        /// <summary>
        /// RootToContent builds directory entities, so this yields every existing local root
        /// followed by every existing Revit root.
        /// </summary>
        public async Task<ResultWrapper<FavoriteDirectoryEntity[]>> GetRoots()
        {
            var paths = await ListRootContents();
            var directories = paths?.Where(content => content is FavoriteDirectoryEntity).Cast<FavoriteDirectoryEntity>().ToArray();
            return ResultWrapper.CreateByBoolean(directories != null, directories);
        }

        /// <summary>
        /// When CheckAccess reports the caller is on the dispatcher thread, the blocking
        /// InnerLookUp is moved to the thread pool. This keeps its synchronous wait on the Revit
        /// service and its file checks off that thread. Callers on other threads run it inline.
        /// </summary>
        public async Task<ResultWrapper<FavoriteContentEntity>> LookUp(EntityId contentId)
        {
            if (DispatcherService.CheckAccess())
            {
                return await Task.Run(() => InnerLookUp(contentId)).ConfigureAwait(false);
            }
            else
            {
                return InnerLookUp(contentId);
            }
        }

        #endregion

        #region Utility

        /// <summary>
        /// Walks upward from info, inserting each parent at index 0 so the list reads outermost
        /// first. It stops once info equals root (directory-separator normalized, case-insensitive)
        /// or becomes null. The root directory itself is added as the parent of its direct child,
        /// and nothing is added when info is the root.
        /// </summary>
        private static void GetParents(FileSystemInfo info, DirectoryInfo root, bool recursive, List<DirectoryInfo> result)
        {
            while (true)
            {
                if (info == null)
                {
                    break;
                }
                if (string.Equals(info.FullName.EnsureDirectorySeparator(),
                    root.FullName.EnsureDirectorySeparator(), StringComparison.CurrentCultureIgnoreCase))
                {
                    break;
                }
                if (result == null)
                {
                    result = new List<DirectoryInfo>();
                }
                var parent = info.Parent();
                result.Insert(0, parent);
                if (recursive)
                {
                    info = parent;
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// The root path becomes the entity's path and the alias becomes its display name.
        /// isReadonly marks roots supplied by Revit.
        /// </summary>
        private static FavoriteContentEntity RootToContent(FavoriteContentRootEntity root, bool isReadonly = false)
        {
            var content = new FavoriteDirectoryEntity(root.Path, isReadonly) { Name = root.Alias };
            return content;
        }

        /// <summary>
        /// The id's string form is treated as a file-system path, with files checked before
        /// directories. A path equal to a Revit root path is rewrapped as read-only. That match is
        /// exact and case-sensitive, and is false when the Revit query failed and returned null.
        /// </summary>
        public ResultWrapper<FavoriteContentEntity> InnerLookUp(EntityId contentId)
        {
            try
            {
                var path = contentId.AsString();
                if (path == string.Empty)
                {
                    return ResultWrapper<FavoriteContentEntity>.CreateByBoolean(true, FavoriteRootContentDirectory);
                }
                // The wait blocks the calling thread; LookUp is what keeps this call off the
                // dispatcher thread.
                var roots = GetRevitContentRoots().GetAwaiter().GetResult();
                var readonlyUntilWrite = roots?.Any(root => string.Equals(root.Path, path)) ?? false;
                if (File.Exists(path))
                {
                    var content = Converter.ConvertBack(new FileInfo(path));
                    return ResultWrapper<FavoriteContentEntity>.CreateByBoolean(true, readonlyUntilWrite ? new FavoriteFileEntity((FavoriteFileEntity)content, true) : content);
                }
                if (Directory.Exists(path))
                {
                    var content = Converter.ConvertBack(new DirectoryInfo(path));
                    return ResultWrapper<FavoriteContentEntity>.CreateByBoolean(true, readonlyUntilWrite ? new FavoriteDirectoryEntity((FavoriteDirectoryEntity)content, true) : content);
                }
                return ResultWrapper<FavoriteContentEntity>.CreateByBoolean(false, null,
                    $"Cannot find the content by the given id : {contentId}");
            }
            catch (Exception e)
            {
                Error(e);
                return ResultWrapper<FavoriteContentEntity>.CreateByBoolean(false, null, e.Message);
            }
        }

        #region Invoke External Service

        /// <summary>
        /// The result is wrapped in an already-completed task. A null Read result becomes an empty
        /// list, so callers can always add to it and store it back.
        /// </summary>
        private Task<List<FavoriteContentRootEntity>> GetLocalContentRoots()
        {
            return Task.FromResult(GetLocalContentRootStorage()?.Read() ??
                   new List<FavoriteContentRootEntity>());
        }

        /// <summary>
        /// Created once for the config file path from ContentFolder.Default and reused for every
        /// read and write.
        /// </summary>
        private JsonFileStorage<List<FavoriteContentRootEntity>> GetLocalContentRootStorage()
        {
            if (_localContentRootStorage != null)
            {
                return _localContentRootStorage;
            }
            _localContentRootStorage =
                    new JsonFileStorage<List<FavoriteContentRootEntity>>(
                        ContentFolder.Default.LocalContentsConfigFile);
            return _localContentRootStorage;
        }

        /// <summary>
        /// Returns null, not an empty list, when the Revit service reports failure; callers guard
        /// with ?. for this.
        /// </summary>
        private async Task<IEnumerable<FavoriteContentRootEntity>> GetRevitContentRoots()
        {
            var result = await RevitInfoService.GetLocalContentRoots();
            return result.Ok() ? new List<FavoriteContentRootEntity>(result.Data) : null;
        }

        /// <summary>
        /// Local roots come first, then Revit roots marked read-only. Roots whose directory no
        /// longer exists are dropped. Each source has its own try block, so a failure in one still
        /// returns the other's roots.
        /// </summary>
        private async Task<FavoriteContentCollectionEntity> ListRootContents()
        {
            var result = new List<FavoriteContentEntity>();

            try
            {
                var roots = (await GetLocalContentRoots())?
                    .Where(root => Directory.Exists(root.Path))
                    .Select(root => RootToContent(root))
                    .ToList();
                if (roots != null)
                {
                    result.AddRange(roots);
                }
            }
            catch (Exception e)
            {
                Error(e);
            }

            try
            {
                var contents = (await GetRevitContentRoots())?
                    .Where(root => Directory.Exists(root.Path))
                    .Select(root => RootToContent(root, true))
                    .ToList();
                if (contents != null)
                {
                    result.AddRange(contents);
                }
            }
            catch (Exception e)
            {
                Error(e);
            }

            return new FavoriteContentCollectionEntity(result);
        }

        #endregion

        /// <summary>
        /// Raises ContentChanged with the new and old entities, doing nothing when there are no
        /// subscribers.
        /// </summary>
        private void OnContentChanged(FavoriteContentEntity newContent, FavoriteContentEntity oldContent)
        {
            ContentChanged?.Invoke(this, new GeneralChangedEventArgs<FavoriteContentEntity>(newContent, oldContent));
        }

        #region Search

        /// <summary>
        /// Runs the search tasks in parallel and classifies each path by a case-insensitive ".rfa"
        /// ending, so a directory named x.rfa also counts as content. It sorts by kind in
        /// SearchType order and then by path, so the parallel order does not affect paging. Total
        /// is counted before paging: 250 matches with Offset 100 and Count 50 return paths 101 to
        /// 150 with total 250.
        /// </summary>
        private FavoriteContentCollectionEntity Search(IEnumerable<SearchTask> tasks, ListFavoriteContentCriteriaEntity criteria)
        {
            var searchResults = tasks.AsParallel().SelectMany(TaskHandler)
                .Select(path => new KeyValuePair<string, SearchType>(path, path.ToLower().EndsWith(".rfa") ? SearchType.Content : SearchType.Directory))
                .OrderBy(pair => pair.Value)
                .ThenBy(pair => pair.Key)
                .Select(pair => pair.Key).ToArray();
            var total = searchResults.Length;
            var datas = searchResults.Skip(criteria.Offset).Take(criteria.Count)
                .Select(ContentPathConverter.ConvertBack).ToList();
            return new FavoriteContentCollectionEntity(datas, total);
        }

        /// <summary>
        /// Task types other than Directory and File yield no paths.
        /// </summary>
        private IEnumerable<string> TaskHandler(SearchTask task)
        {
            if (task.Type == SearchType.Directory)
            {
                return task.Directory.RegexEnumerateDirectories(task.Pattern, task.Option);
            }
            if (task.Type == SearchType.File)
            {
                return task.Directory.RegexEnumerateFiles(task.Pattern, task.Option);
            }
            return new string[] { };
        }

        #endregion

        #endregion
    }
}
