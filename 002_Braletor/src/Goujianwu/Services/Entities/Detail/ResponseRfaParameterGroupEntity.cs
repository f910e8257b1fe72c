/*
 * Holds one named group of parameters inside a family type, with its parameter list and an
 * optional size taken from the reply.
 */
namespace Braletor.Goujianwu.Services.Entities.Detail
{
    using System.Runtime.Serialization;
    using JetBrains.Annotations;
    using Newtonsoft.Json;

    [DataContract]
    [JsonObject]
    public class ResponseRfaParameterGroupEntity
    {
        [DataMember(Name = "name")]
        [JsonProperty(PropertyName = "name")]
        public string Name { get; [UsedImplicitly] set; }

        [DataMember(Name = "parameterValues")]
        [JsonProperty(PropertyName = "parameterValues")]
        public ResponseRfaParameterEntity[] Parameters { get; [UsedImplicitly] set; }

        /// <summary>
        /// Nullable, so a reply without "size" leaves it null rather than 0.
        /// </summary>
        [DataMember(Name = "size")]
        [JsonProperty(PropertyName = "size")]
        public int? Size { get; [UsedImplicitly] set; }
    }
}
