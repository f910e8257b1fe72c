/*
 * Holds two converters for favorite entries on the local disk. One maps a FavoriteFileEntity or
 * FavoriteDirectoryEntity to its PhysicalPath string and rebuilds an entry from a path by probing
 * the file system. The other maps the same entries to FileInfo or DirectoryInfo objects and back
 * by runtime type. Null, and any entry type other than the two handled, converts to null in every
 * method.
 */
using System.IO;

using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Entities.Favorite;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Services.Converters
{
    /// <summary>
    /// 本地内容路径与本地内容对象之转换器。
    /// </summary>
    /// <remarks>实现还可以，但有冗余重复，不太高明～LOL～</remarks>
    internal class LocalContentPathConverter : LogObject, IConverter<FavoriteContentEntity, string>
    {
        private IRevitFileService revitFileService;
        private IRevitFileService RevitFileService
        {
            get
            {
                return revitFileService ?? (revitFileService = Container.GetService<IRevitFileService>());
            }
        }
        public string Convert(FavoriteContentEntity source)
        {
            switch (source)
            {
                case FavoriteFileEntity file:
                    return file.PhysicalPath;
                case FavoriteDirectoryEntity directory:
                    return directory.PhysicalPath;
            }
            return null;
        }

        /// <summary>
        /// Checks for a directory first, then a file; a path that exists as neither, or a null or
        /// empty path, yields null. The entry's Name is the last path segment, for example "a.rfa"
        /// for a file path ending in it.
        /// </summary>
        public FavoriteContentEntity ConvertBack(string target)
        {
            if (Directory.Exists(target))
            {
                return new FavoriteDirectoryEntity(target, false) { Name = new DirectoryInfo(target).Name };
            }
            if (File.Exists(target))
            {
                return new FavoriteFileEntity(target, 0, false) { Name = new FileInfo(target).Name };
            }
            return null;
        }
    }

    /// <summary>
    /// 本地内容对象与本地文件系统对象之转换器。
    /// </summary>
    /// <remarks>实现还可以，但有冗余重复，不太高明～LOL～</remarks>
    internal class LocalContentFileSystemInfoConverter : LogObject, IConverter<FavoriteContentEntity, FileSystemInfo>
    {
        private IRevitFileService revitFileService;
        private IRevitFileService RevitFileService
        {
            get
            {
                return revitFileService ?? (revitFileService = Container.GetService<IRevitFileService>());
            }
        }
        /// <summary>
        /// Creating a FileInfo or DirectoryInfo does not touch the disk, so this returns an object
        /// even when the path no longer exists.
        /// </summary>
        public FileSystemInfo Convert(FavoriteContentEntity source)
        {
            switch (source)
            {
                case FavoriteFileEntity file:
                    return new FileInfo(file.PhysicalPath);
                case FavoriteDirectoryEntity directory:
                    return new DirectoryInfo(directory.PhysicalPath);
            }
            return null;
        }

        /// <summary>
        /// Unlike the path-based ConvertBack, this relies on the object's runtime type and does not
        /// check that the entry exists.
        /// </summary>
        public FavoriteContentEntity ConvertBack(FileSystemInfo target)
        {
            switch (target)
            {
                case FileInfo file:
                    return new FavoriteFileEntity(target.FullName, 0, false) { Name = file.Name };
                case DirectoryInfo directory:
                    return new FavoriteDirectoryEntity(target.FullName, false) { Name = directory.Name };
            }
            return null;
        }
    }
}
