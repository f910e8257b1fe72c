/*
 * Maps a scene entry with its id, index, name and thumbnail from a reply to IScene.
 */
namespace Braletor.Goujianwu.Services.Entities.V1
{
    using System.Runtime.Serialization;
    using Core.Interfaces.Model;
    using JetBrains.Annotations;
    using Tools.Basic;

    [DataContract]
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal class ResponseSceneEntity : IScene
    {
        private EntityId _id;

        [DataMember(Name = "id")]
        public long? Id { get; set; }

        [DataMember(Name = "index")]
        public int? Index { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "thumbnail")]
        public string SceneThumbnailUri { get; set; }

        /// <summary>
        /// The explicit IModel.Id wraps the nullable Id once and caches it, so later changes to Id
        /// are not seen.
        /// </summary>
        EntityId IModel.Id => _id ?? (_id = new EntityId(Id));
    }
}
