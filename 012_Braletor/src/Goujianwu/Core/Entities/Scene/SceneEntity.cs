/*
 * A scene entity with a thumbnail URI, built only from an id and exposed through IScene.
 */
#region using

using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;

#endregion

namespace Braletor.Goujianwu.Core.Entities.Scene
{
    public class SceneEntity : BaseEntity, IScene
    {
        #region Constructor

        public SceneEntity(EntityId id) : base(id)
        {
        }

        #endregion

        #region Properties

        public string SceneThumbnailUri { get; set; }

        #endregion
    }
}
