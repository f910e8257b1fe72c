/*
 * File roles with the same names and values as GoujianwuFileType; Unknown is -1.
 */
namespace Braletor.JalneBex.Goujianwu.Core.Manifest
{
    public enum CargoFileType
    {
        Entrance = 0,
        Executive = 1,
        Library = 2,
        Manifest = 3,
        Plugin = 4,
        Unknown = -1
    }
}
