namespace Braletor.Goujianwu.Core.Manifest
{
    /// <summary>
    /// Unknown is -1 so it never collides with a real type value.
    /// </summary>
    public enum CargoFileType
    {
        Unknown = -1,
        Entrance = 0,
        /// <summary>
        /// The upgrade's name for the entrance file (the add-in entry point); same value.
        /// </summary>
        EntryLocation = Entrance,
        Executive = 1,
        Library = 2,
        Manifest = 3,
        Plugin = 4
    }
}
