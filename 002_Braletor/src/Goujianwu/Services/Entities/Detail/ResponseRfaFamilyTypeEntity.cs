/*
 * Holds one family type read from the server's JSON reply: its name and the parameter groups
 * listed under it.
 */
namespace Braletor.Goujianwu.Services.Entities.Detail
{
    using System.Runtime.Serialization;
    using JetBrains.Annotations;
    using Newtonsoft.Json;

    [DataContract]
    [JsonObject]
    public class ResponseRfaFamilyTypeEntity
    {
        [DataMember(Name = "name")]
        [JsonProperty(PropertyName = "name")]
        public string Name { get; [UsedImplicitly] set; }

        /// <summary>
        /// Read from the "groups" key; stays null when the reply has no such key.
        /// </summary>
        [DataMember(Name = "groups")]
        [JsonProperty(PropertyName = "groups")]
        public ResponseRfaParameterGroupEntity[] ParameterGroups { get; [UsedImplicitly] set; }
    }
}
