/*
 * Maps one content item from a server reply and presents it as IContent and ISearchableContent.
 * The raw nullable ids and codes come straight from JSON, while the explicit interface members
 * turn them into EntityId, enum and array forms and cache most results in private fields on first
 * read. Those caches are not reset when the raw properties change later.
 */
namespace Braletor.Goujianwu.Services.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using Core.Entities.Domain;
    using Core.Interfaces.Model;
    using JetBrains.Annotations;
    using Newtonsoft.Json;
    using Tools.Basic;

    [JsonObject]
    [DataContract]
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal class ResponseContentEntity : IContent, ISearchableContent
    {
        private EntityId _categoryId;

        private EntityId _contentSourceId;

        private EntityId _id;

        private EntityId _parentContentId;

        private int[] _versions;

        [JsonProperty(PropertyName = "categoryId")]
        [DataMember(Name = "categoryId")]
        public int? CategoryId { get; set; }

        [JsonProperty(PropertyName = "collected")]
        [DataMember(Name = "collected")]
        public bool Collected { get; set; }

        [JsonProperty(PropertyName = "collect")]
        [DataMember(Name = "collect")]
        public bool Collect { get; set; }

        [JsonProperty(PropertyName = "id")]
        [DataMember(Name = "id")]
        public long? Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "parametricSize")]
        [DataMember(Name = "parametricSize")]
        public int? ParametricSize { get; set; }

        [JsonProperty(PropertyName = "parentId")]
        [DataMember(Name = "parentId")]
        public long? ParentId { get; set; }

        /// <summary>
        /// PartitionId, Source, SpaceId and Tags have no JSON key, so they are never read from the
        /// reply and stay default until set.
        /// </summary>
        public EntityId PartitionId { get; set; }

        [JsonProperty(PropertyName = "platforms")]
        [DataMember(Name = "platforms")]
        public string[] Platforms { get; set; }

        [JsonProperty(PropertyName = "platformVersions")]
        [DataMember(Name = "platformVersions")]
        public ResponseContentVersion[] PlatformVersions { get; set; }

        [JsonProperty(PropertyName = "registered")]
        [DataMember(Name = "registered")]
        public bool? Registered { get; set; }

        [JsonProperty(PropertyName = "rfaId")]
        [DataMember(Name = "rfaId")]
        public long? RfaId { get; set; }

        [JsonProperty(PropertyName = "shopId")]
        [DataMember(Name = "shopId")]
        public long? ShopId { get; set; }

        /// <summary>
        /// The reply's "score" key lands in Sort.
        /// </summary>
        [JsonProperty(PropertyName = "score")]
        [DataMember(Name = "score")]
        public double? Sort { get; set; }

        public string Source { get; set; }

        public EntityId SpaceId { get; set; }

        [JsonProperty(PropertyName = "status")]
        [DataMember(Name = "status")]
        public int? Status { get; set; }

        public IEnumerable<TagEntity> Tags { get; set; }

        [JsonProperty(PropertyName = "thumbnail")]
        [DataMember(Name = "thumbnail")]
        public string Thumbnail { get; set; }

        [JsonProperty(PropertyName = "type")]
        [DataMember(Name = "type")]
        public short Type { get; set; }

        EntityId IContent.CategoryId => _categoryId ??
                                        (_categoryId =
                                            new EntityId(CategoryId));

        string IContent.ContentLocalPath { get; set; }

        EntityId IContent.ContentSourceId => _contentSourceId ??
                                             (_contentSourceId = new EntityId(RfaId));

        /// <summary>
        /// No setter and no initializer, so this always reads false.
        /// </summary>
        bool IContent.HasPrint { get; }

        EntityId IModel.Id => _id ?? (_id = new EntityId(Id));

        /// <summary>
        /// True only when ParametricSize is above zero; null and 0 both give false.
        /// </summary>
        bool IContent.IsParametric => ParametricSize.HasValue && ParametricSize > 0;

        EntityId IContent.ParentContentId
        {
            get
            {
                // A missing parentId gives EntityId.InvalidEntityId instead of an id built from
                // null.
                return _parentContentId ??
                       (_parentContentId = ParentId.HasValue
                           ? new EntityId(ParentId)
                           : EntityId.InvalidEntityId);
            }
            set
            {
                _parentContentId = value;
                // Setting null clears the cache, so the next read rebuilds the id from ParentId,
                // which keeps its old value.
                if (null != value)
                {
                    // Keeps the raw ParentId in step with the new id.
                    ParentId = _parentContentId.AsInt64();
                }
            }
        }

        /// <summary>
        /// Null status maps to -1; otherwise the int is first cut to its low byte as sbyte in the
        /// default unchecked context, e.g. 3 stays 3 but 255 becomes -1.
        /// </summary>
        ProcessStatus IContent.Status => !Status.HasValue
            ? (ProcessStatus)(-1)
            : (ProcessStatus)((sbyte)(Status.Value));

        /// <summary>
        /// Casts the short code straight to ContentType without checking that the value is defined.
        /// </summary>
        ContentType IContent.Type => (ContentType)Type;

        /// <summary>
        /// Keeps only versions that have a value, e.g. platform versions 5, null, 7 give [5, 7];
        /// null PlatformVersions gives null, which is re-checked on every read.
        /// </summary>
        int[] IContent.Versions
            =>
            _versions ??
            (_versions =
                PlatformVersions?.Where(v => v.Version.HasValue).Select(v => v.Version.Value).ToArray());
    }
}
