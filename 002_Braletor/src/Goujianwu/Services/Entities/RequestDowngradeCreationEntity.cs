using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.Goujianwu.Services.Entities
{
    /// <summary>
    /// Asks the server to save a stored file under an older version.
    /// </summary>
    [DataContract]
    [JsonObject]
    class RequestDowngradeCreationEntity
    {
        /// <summary>
        /// Nullable, so an unset store id stays null rather than 0.
        /// </summary>
        [DataMember(Name = "storeId")]
        [JsonProperty(PropertyName = "storeId")]
        public long? StoreId { get; set; }

        [DataMember(Name = "sourceName")]
        [JsonProperty(PropertyName = "sourceName")]
        public string SourceName { get; set; }

        /// <summary>
        /// Not nullable, so both versions are always present and are 0 when never set.
        /// </summary>
        [DataMember(Name = "sourceVersion")]
        [JsonProperty(PropertyName = "sourceVersion")]
        public int SourceVersion { get; set; }

        [DataMember(Name = "targetVersion")]
        [JsonProperty(PropertyName = "targetVersion")]
        public int TargetVersion { get; set; }
    }
}
