/*
 * Holds the paths of one user's files, kept in a subfolder of a parent folder that is named after
 * the numeric user id. Each path is combined when it is read. Through the inherited CreateFolders,
 * Initialize creates only that subfolder.
 */
using System.IO;

namespace Braletor.Goujianwu.Core.Folders
{
    public sealed class UserFolder : AbstractFolder
    {
        private string ParentFolder { get; } 

        public long UserId { get; }

        internal UserFolder(string parentFolder, long userId) : base()
        {
            // Both values must be set before Initialize, because GenerateDefaultRootPath reads
            // them to build the root; for example, parent "D:\Users" and id 42 give "D:\Users\42".
            ParentFolder = parentFolder;
            UserId = userId;

            Initialize();
        }
        
        public string DowngradeRecordFilePath => Path.Combine(RootPath, Constants.UserDowngradeRecordsFileName);

        public string FileInfoDatabase => Path.Combine(RootPath, Constants.FileInfoDbName);

        public string InfoCenterDatabase => Path.Combine(RootPath, Constants.InfoCenterDbName);

        public string ModuleClickRecordsFilePath => Path.Combine(RootPath, Constants.UserModuleClickRecordsFileName);

        public string SpecialtyCategoryDatabase => Path.Combine(RootPath, Constants.CategoryDbName);

        public string UploadRecordsFilePath => Path.Combine(RootPath, Constants.UserUploadRecordsFileName);

        public string UserSettingFilePath => Path.Combine(RootPath, Constants.UserSettingFileName);

        protected override string GenerateDefaultRootPath()
        {
            return Path.Combine(ParentFolder, UserId.ToString());
        }
    }
}
