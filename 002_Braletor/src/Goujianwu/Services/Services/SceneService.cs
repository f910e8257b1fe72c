/*
 * Fetches one scene by id, or the whole scene list, from the business HTTP endpoint and wraps the
 * outcome in a ResultWrapper. Both calls run inside SpecifyTime and fold every failure into an
 * unsuccessful result instead of throwing. A null response gives a fixed message, and an exception
 * is logged and its text becomes the message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Services.Entities.V1;
using Braletor.Goujianwu.Services.Requests.V1.Scene;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Services.Services
{
    internal class SceneService : HttpService, ISceneService
    {
        public SceneService() : base("business")
        {
        }

        public Task<ResultWrapper<IScene>> GetScene(EntityId sceneId)
        {
            return SpecifyTime(async () =>
            {
                try
                {
                    var d = new SceneRequestData
                    {
                        SceneId = sceneId?.AsInt64()
                    };
                    var scene = await FetchAsync<ResponseSceneEntity>(d).ConfigureAwait(false);
                    return scene == null
                        ? ResultWrapper.CreateByBoolean<IScene>(false, null, $"Failed to get scene of scene_id '{sceneId}'")
                        : ResultWrapper.CreateByBoolean<IScene>(true, scene, "");
                }
                catch (Exception e)
                {
                    Error(e);
                    return ResultWrapper<IScene>.CreateByBoolean(false, null, e.ToString());
                }
            });
        }

        public Task<ResultWrapper<IScene[]>> GetScenes()
        {
            return SpecifyTime(async () =>
            {
                try
                {
                    var d = new SceneCollectionRequestData();
                    var scenes = await FetchAsync<System.Collections.Generic.List<ResponseSceneEntity>>(d).ConfigureAwait(false);
                    // Only a null list counts as failure; an empty list succeeds with an empty
                    // array.
                    return scenes == null
                        ? ResultWrapper<IScene[]>.CreateByBoolean(false, null, "获取专题失败")
                        : ResultWrapper<IScene[]>.CreateByBoolean(true,
                            scenes.OrderBy(scene => scene.Index).Cast<IScene>().ToArray(), "");
                }
                catch (Exception e)
                {
                    Error(e);
                    return ResultWrapper<IScene[]>.CreateByBoolean(false, null, e.ToString());
                }
            });
        }
    }
}
