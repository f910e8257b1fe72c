/*
 * Kinds of packaged file; Unknown is -1, below the zero-based kinds.
 */
using System.Dynamic;

namespace Braletor.JalneBex.Upgrade.Entities {
    public enum CargoFileType {
        Unknown = -1,
        Entrance = 0,
        Executive = 1,
        Library = 2,
        Manifest = 3,
        Plugin = 4
    }
}
