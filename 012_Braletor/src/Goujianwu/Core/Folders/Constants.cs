namespace Braletor.Goujianwu.Core.Folders
{
    internal class Constants
    {
        /// <summary>
        /// These names are combined into content, user and temporary paths. Renaming one moves
        /// where existing data is looked for.
        /// </summary>
        internal static readonly string AllUserFolderName = "All Users";

        internal static readonly string CategoryDbName = "SpecialtyCategory.db";

        internal static readonly string CommonResourceFolder = "Resources";

        internal static readonly string FileInfoDbName = "FileInfo.db";

        internal static readonly string BraletorFolderName = "Braletor";

        internal static readonly string BraletorUserFolderName = "Braletor Files";

        /// <summary>
        /// Spelled "Goujanwu", unlike ProgramName. It is already part of the content, user and
        /// temporary paths.
        /// </summary>
        internal static readonly string GoujianwuFolderName = "Goujanwu";

        internal static readonly string InfoCenterDbName = "InfoCenter.db";

        internal static readonly string InfoCenterFolderName = "InfoCenter";

        internal static readonly string InstallerFolderName = "Installer";
        /// <summary>
        /// Uninstall key paths under the 64-bit and 32-bit registry views.
        /// </summary>
        internal static readonly string InstallLocationRegistryKeyx64 = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";

        internal static readonly string InstallLocationRegistryKeyx86 = @"Software\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        internal static readonly string PluginFolderName = "Plugin";

        internal static readonly string ProgramName = "Goujianwu";

        internal static readonly string RevitFolderName = "Revit";

        internal static readonly string SystemConfigFileName = "System.guc";

        internal static readonly string ThumbnailFolderName = "Thumbnails";

        internal static readonly string UserRecordsFileName = "Registry.guc";

        internal static readonly string UserSettingFileName = "UserSetting.guc";

        internal static readonly string UserUploadRecordsFileName = "UserUploads.guc";

        internal static readonly string UserDowngradeRecordsFileName = "UserDowngrades.guc";

        internal static readonly string UserModuleClickRecordsFileName = "UserModuleClicks.guc";
    }
}
