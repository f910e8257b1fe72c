/*
 * Declares an empty internal class, visible only within its own assembly.
 */
namespace Braletor.Goujianwu.Core.Entities.Internal {
    internal class RfaPlaceData {
    }
}
