/*
 * Base JSON record carrying only a name, serialized under the key "name" by both serializers.
 */
namespace Braletor.Goujianwu.Core.Entities.Business
{
    using System.Runtime.Serialization;
    using Newtonsoft.Json;

    [DataContract]
    [JsonObject]
    public class NamedObject
    {
        [DataMember(Name = "name")]
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
    }
}
