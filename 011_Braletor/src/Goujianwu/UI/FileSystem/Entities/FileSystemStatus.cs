namespace Braletor.Goujianwu.UI.FileSystem.Entities
{
    /// <summary>
    /// What a file-system view is showing: a directory as it is, search results, or the items of
    /// one file type.
    /// </summary>
    public enum FileSystemStatus
    {
        Normal,
        Searching,
        FileTypeFiltering,

        /// <summary>
        /// Other name callers use for Normal.
        /// </summary>
        Browsing = Normal
    }
}
