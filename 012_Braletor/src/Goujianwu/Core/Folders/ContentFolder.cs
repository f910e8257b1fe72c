using System;
using System.IO;
using System.Linq;

namespace Braletor.Goujianwu.Core.Folders
{
    /// <summary>
    /// Per-user content root under LocalApplicationData. Subfolders are created when the instance
    /// is built and again on each property read.
    /// </summary>
    public sealed class ContentFolder : AbstractFolder
    {
        private ContentFolder(string rootPath = "") : base(rootPath)
        {
            // Runs from the base path of the Default instance, so no caller-given root reaches it.
            Initialize();
        }

        public static ContentFolder Default { get; } = new ContentFolder();

        public string CommonResourceFolder
        {
            get
            {
                var folder = Path.Combine(RootPath, Constants.CommonResourceFolder);
                CreateFolder(folder);
                return folder;
            }
        }

        public string FeaturesConfigFile => Path.Combine(RootPath, "features.config");

        public string GuideConfigFile => Path.Combine(RootPath, "guide.config");

        /// <summary>
        /// Where the local (favorite) content roots the user added are kept.
        /// </summary>
        public string LocalContentsConfigFile => Path.Combine(RootPath, "localcontents.config");

        public string ProtocolConfigFile => Path.Combine(RootPath, "protocol.config");

        public string InfoCenterFolder
        {
            get
            {
                var folder = Path.Combine(RootPath, Constants.InfoCenterFolderName);
                CreateFolder(folder);
                return folder;
            }
        }

        public string ThumbnailFolder
        {
            get
            {
                var folder = Path.Combine(RootPath, Constants.ThumbnailFolderName);
                CreateFolder(folder);
                return folder;
            }
        }

        /// <summary>
        /// Files are stored under a folder named for the version, for example
        /// "InfoCenter\V2.3.15\123.rfa". That folder is created if it is missing.
        /// </summary>
        public string BuildRfaFilePath(string rfaId, string version)
        {
            var fileName = Path.Combine(InfoCenterFolder, version, $"{rfaId}.rfa");
            var folder = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return fileName;
        }

        public string BuildThumbnailFilePath(string rfaId, string picName)
        {
            // Does not create the per-id subfolder. Callers that write to this path must create it
            // first.
            return Path.Combine(ThumbnailFolder, rfaId, picName + ".png");
        }

        /// <summary>
        /// Searches InfoCenter and its subfolders, so files placed by BuildRfaFilePath in
        /// version subfolders are found here. Returns null if nothing matches.
        /// </summary>
        public string GetRfaFile(long rfaId)
        {
            var infoCenterFolder = new DirectoryInfo(InfoCenterFolder);
            if (!infoCenterFolder.Exists)
            {
                infoCenterFolder.Create();
            }
            return infoCenterFolder.EnumerateFiles($"{rfaId}.rfa", SearchOption.AllDirectories).FirstOrDefault()?.FullName;
        }

        /// <summary>
        /// A top-level search, while BuildThumbnailFilePath places files in a per-id
        /// subfolder.
        /// </summary>
        public string GetThumbnail(long rfaId)
        {
            var thumbnailFolder = new DirectoryInfo(ThumbnailFolder);
            if (!thumbnailFolder.Exists)
            {
                thumbnailFolder.Create();
            }
            return thumbnailFolder.EnumerateFiles($"{rfaId}.png").FirstOrDefault()?.FullName;
        }

        protected override void CreateFolders()
        {
            base.CreateFolders();

            CreateFolder(InfoCenterFolder);
            CreateFolder(ThumbnailFolder);
        }

        protected override string GenerateDefaultRootPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Constants.BraletorFolderName, Constants.GoujianwuFolderName);
        }
    }
}
