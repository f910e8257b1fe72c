/*
 * Empty class; without a modifier it is internal to its assembly.
 */
namespace Braletor.Goujianwu.Core.Entities.Scene
{
    class SceneContentEntity
    {
    }
}
