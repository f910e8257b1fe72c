/*
 * Declares asynchronous lookup of one scene by EntityId, or of all scenes, each wrapped in
 * ResultWrapper.
 */
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface ISceneService
    {
        Task<ResultWrapper<IScene>> GetScene(EntityId sceneId);

        Task<ResultWrapper<IScene[]>> GetScenes();
    }
}
