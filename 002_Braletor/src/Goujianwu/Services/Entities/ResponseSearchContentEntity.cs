/*
 * Shared base for search hits read from a reply, holding the id, name, score and rfaId, with a
 * Source that each subclass fixes to a constant.
 */
namespace Braletor.Goujianwu.Services.Entities
{
    using System.Runtime.Serialization;
    using Core.Interfaces.Model;
    using JetBrains.Annotations;
    using Newtonsoft.Json;
    using Tools.Basic;

    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal abstract class ResponseSearchContentEntity : ISearchableContent
    {
        private EntityId _id;

        [DataMember(Name = "id")]
        [JsonProperty(PropertyName = "id")]
        public long? ContentId { get; [UsedImplicitly] set; }

        /// <summary>
        /// Built once from ContentId and cached, so a later change to ContentId does not change Id.
        /// </summary>
        public EntityId Id => _id ?? (_id = new EntityId(ContentId));

        [DataMember(Name = "name")]
        [JsonProperty(PropertyName = "name")]
        public string Name { get; [UsedImplicitly] set; }

        /// <summary>
        /// The reply's "score" key is read into Sort.
        /// </summary>
        [DataMember(Name = "score")]
        [JsonProperty(PropertyName = "score")]
        public double? Sort { get; [UsedImplicitly] set; }

        [DataMember(Name = "rfaId")]
        [JsonProperty(PropertyName = "rfaId")]
        public long? ContentSourceId { get; [UsedImplicitly] set; }

        public abstract string Source { get; }
    }
}
