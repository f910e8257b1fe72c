/*
 * Family file record as exchanged in JSON; it adds ids, category, favourite flag, parametric size,
 * origin and supported versions to the inherited name.
 */
namespace Braletor.Goujianwu.Core.Entities.Business.Family
{
    using System.Runtime.Serialization;
    using Newtonsoft.Json;

    [DataContract]
    [JsonObject]
    public class RfaFileEntity : NamedObject
    {
        #region Properties

        /// <summary>
        /// Every member carries the same name for DataContract and Json.NET, so either serializer
        /// reads and writes identical keys.
        /// </summary>
        [DataMember(Name = "categoryId")]
        [JsonProperty(PropertyName = "categoryId")]
        public int? CategoryId { get; set; }

        /// <summary>
        /// The key "favorites" maps to the differently spelled Favourites property; renaming the
        /// key breaks reading existing data.
        /// </summary>
        [DataMember(Name = "favorites")]
        [JsonProperty(PropertyName = "favorites")]
        public bool Favourites { get; set; }

        [DataMember(Name = "id")]
        [JsonProperty(PropertyName = "id")]
        public long? Id { get; set; }

        [DataMember(Name = "parametricSize")]
        [JsonProperty(PropertyName = "parametricSize")]
        public int? ParametricSize { get; set; }

        [DataMember(Name = "rfaId")]
        [JsonProperty(PropertyName = "rfaId")]
        public long? RfaId { get; set; }

        [DataMember(Name = "origin")]
        [JsonProperty(PropertyName = "origin")]
        public RfaSource Source { get; set; }

        [DataMember(Name = "versions")]
        [JsonProperty(PropertyName = "versions")]
        public int[] Versions { get; set; }

        #endregion
    }
}
