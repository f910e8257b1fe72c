/*
 * Maps a selection of file-system items to the operations offered for it. GetOperations sorts the
 * selection into one of three kinds: empty, a single file or directory, or several files,
 * directories or both. It then calls the matching abstract method, which a subclass fills in.
 * Results for non-empty selections are kept in private fields, so each subclass method runs once
 * per instance unless it returns null. Subclasses build their lists through CreateOperations,
 * which resolves operation keys through the injected provider.
 */
using System.Collections.Generic;
using System.Linq;
using Braletor.Goujianwu.Core;
using Braletor.Galrovio.UI.Entities;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Galrovio.UI.FileSystems
{
    internal abstract class OperationService : RuntimeObject, IOperationService
    {
        /// <summary>
        /// Per-shape caches filled lazily by GetOperations; callers receive these same list
        /// instances on every later call.
        /// </summary>
        private List<OperationEntity> _directoriesOperations;
        private List<OperationEntity> _directoryOperations;
        private List<OperationEntity> _fileOperations;
        private List<OperationEntity> _filesOperations;
        private List<OperationEntity> _mixedOperations;

        internal OperationService(IOperationProvider provider)
        {
            OperationProvider = provider;
        }

        private IOperationProvider OperationProvider { get; }

        protected abstract List<OperationEntity> GetMultiDirectoriesOperations();

        protected abstract List<OperationEntity> GetMultiFilesOperations();

        protected abstract List<OperationEntity> GetMultiItemsOperations();

        protected abstract List<OperationEntity> GetNoneOperations();

        protected abstract List<OperationEntity> GetSingleDirectoryOperations();

        protected abstract List<OperationEntity> GetSingleFileOperations();

        public List<OperationEntity> GetOperations(List<object> items)
        {
            if (items == null || items.Count == 0) return GetNoneOperations();
            // Items count as files or directories whether they are item entities or facades. A
            // selection holding neither type matches no branch below and gets null.
            var containsFile = items.Any(item => item is FileItem) || items.Any(item => item is FileFacade);
            var containsDirectory = items.Any(item => item is DirectoryItem) ||
                                    items.Any(item => item is DirectoryFacade);
            if (items.Count == 1)
            {
                if (containsFile) return _fileOperations ?? (_fileOperations = GetSingleFileOperations());
                if (containsDirectory)
                    return _directoryOperations ?? (_directoryOperations = GetSingleDirectoryOperations());
            }
            else
            {
                // The mixed check must come first, since a mixed selection also passes each
                // single-kind test.
                if (containsFile && containsDirectory)
                    return _mixedOperations ?? (_mixedOperations = GetMultiItemsOperations());
                if (containsFile) return _filesOperations ?? (_filesOperations = GetMultiFilesOperations());
                if (containsDirectory)
                    return _directoriesOperations ?? (_directoriesOperations = GetMultiDirectoriesOperations());
            }

            return null;
        }

        protected OperationEntity CreateOperation(string header, params string[] subKeys)
        {
            return new OperationEntity {Header = header, SubItems = CreateOperations(subKeys).ToArray()};
        }

        protected OperationEntity CreateOperation(string header, params AvailableOperations[] subKeys)
        {
            return CreateOperation(header, subKeys.Select(key => key.Name()).ToArray());
        }

        protected List<OperationEntity> CreateOperations(params string[] keys)
        {
            // Resolves keys in order and drops any key the provider returns null for. An unknown
            // key therefore shortens the list instead of leaving a gap.
            return keys.Select(key => OperationProvider.GetOperationByKey(key))
                .Where(op => op != null)
                .ToList();
        }

        protected List<OperationEntity> CreateOperations(params AvailableOperations[] keys)
        {
            return CreateOperations(keys.Select(key => key.Name()).ToArray());
        }
    }
}
