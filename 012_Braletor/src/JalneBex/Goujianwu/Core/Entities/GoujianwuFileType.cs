/*
 * File roles; Unknown is -1, so the default value 0 means Entrance.
 */
namespace Braletor.JalneBex.Goujianwu.Core.Entities
{
    public enum GoujianwuFileType
    {
        Entrance = 0,
        Executive = 1,
        Library = 2,
        Manifest = 3,
        Plugin = 4,
        Unknown = -1
    }
}
