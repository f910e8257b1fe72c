/*
 * Converts favorite entities for local directories and files into file-system items and looks them
 * back up through the favorite-content service, in both synchronous and asynchronous forms.
 * ConvertAsync runs the synchronous Convert on the thread pool. ConvertBackAsync awaits the
 * service lookup, and ConvertBack blocks on that same lookup. The service is resolved from
 * Container on first use and then cached.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Favorite;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.FileSystem.Entities;

using IConverter = Braletor.Goujianwu.Tools.Interfaces.IAsyncConverter<Braletor.Goujianwu.Core.Entities.Favorite.FavoriteContentEntity,
                                                         Braletor.Goujianwu.UI.FileSystem.Entities.FileSystemItem>;

namespace Braletor.Goujianwu.UI.Converters
{
    internal class LocalContentConverter : LogObject, IConverter, Tools.Interfaces.IConverter<FavoriteContentEntity, FileSystemItem>
    {
        private IFavoriteContentService _favoriteContentService;
        private IFavoriteContentService FavoriteContentService => _favoriteContentService ?? (_favoriteContentService = Container.GetService<IFavoriteContentService>());

        public Task<FileSystemItem> ConvertAsync(FavoriteContentEntity source)
        {
            // This runs on the thread pool because Convert touches the disk to read file sizes.
            return Task.Run(() =>
                            {
                                return Convert(source);
                            });
        }

        public async Task<FavoriteContentEntity> ConvertBackAsync(FileSystemItem target)
        {
            // The lookup is skipped only when the target is null, or when its id is both invalid
            // and empty. An invalid id that still carries a value is still passed to the service.
            if (target == null || (!target.Id.IsValid && target.Id.Value == null))
            {
                return null;
            }
            var result = await FavoriteContentService.LookUp(target.Id);
            return result.Result == Result.Success ? result.Data : null;
        }

        public FileSystemItem Convert(FavoriteContentEntity source)
        {
            if (null == source)
            {
                return null;
            }
            // Directory and file items are both keyed by the entity's physical path.
            var entityId = new EntityId(source.PhysicalPath);
            switch (source)
            {
                case FavoriteDirectoryEntity directory:
                    FileSystemItem directoryItem = new DirectoryItem(entityId)
                                                   {
                                                       Name = directory.Name
                                                   };
                    // The readonly flag travels in the item's key-value store under the lowercase
                    // key "readonly".
                    directoryItem.SetValue("readonly", source.IsReadonly);
                    return directoryItem;
                case FavoriteFileEntity file:
                    // A file missing at its physical path gets a Size of 0 instead of an
                    // exception.
                    var fileItem = new FileItem(entityId)
                                   {
                                       Name = file.Name,
                                       Size = File.Exists(file.PhysicalPath) ? new FileInfo(file.PhysicalPath).Length : 0,
                                       Version = file.Version.ToString()
                                   };
                    fileItem.SetValue("readonly", source.IsReadonly);
                    return fileItem;
                default:
                    // Through ConvertAsync, this exception surfaces as a faulted task.
                    throw new NotSupportedException($"Cannot convert type {source.GetType()} to {typeof(FileSystemItem)}");
            }
        }

        public FavoriteContentEntity ConvertBack(FileSystemItem target)
        {
            if (null == target || (!target.Id.IsValid && target.Id.Value == null))
            {
                return null;
            }
            // This blocks the calling thread until the asynchronous lookup completes; otherwise it
            // mirrors ConvertBackAsync.
            var result = FavoriteContentService.LookUp(target.Id).GetAwaiter().GetResult();
            return result.Result == Result.Success ? result.Data : null;
        }
    }
}
