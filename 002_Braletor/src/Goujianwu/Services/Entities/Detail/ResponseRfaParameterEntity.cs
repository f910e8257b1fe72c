/*
 * Holds one name-value pair from a parameter group, as the server sends it, together with a flag
 * saying whether that parameter is parametric.
 */
namespace Braletor.Goujianwu.Services.Entities.Detail
{
    using System.Runtime.Serialization;
    using JetBrains.Annotations;
    using Newtonsoft.Json;

    /// <summary>Represents RFA parameter in Server JSON Response </summary>
    [DataContract]
    [JsonObject]
    public class ResponseRfaParameterEntity
    {
        [DataMember(Name = "name")]
        [JsonProperty(PropertyName = "name")]
        public string Name { get; [UsedImplicitly] set; }

        /// <summary>
        /// Kept as the raw string from the reply; no parsing to a number or unit happens here.
        /// </summary>
        [DataMember(Name = "value")]
        [JsonProperty(PropertyName = "value")]
        public string Value { get; [UsedImplicitly] set; }

        [DataMember(Name = "is_parametric")]
        [JsonProperty(PropertyName = "is_parametric")]
        public bool IsParametric { get; [UsedImplicitly] set; }
    }
}
