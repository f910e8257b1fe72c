/*
 * Declares an empty class that carries no data or behaviour.
 */
namespace Braletor.Goujianwu.Core.Entities.Internal {
    public class RfaLoadData {
    }
}
