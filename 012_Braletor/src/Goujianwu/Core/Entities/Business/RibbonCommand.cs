/*
 * Wraps a ribbon command's configuration string, read from and written to the JSON key
 * "configuration".
 */
namespace Braletor.Goujianwu.Core.Entities.Business
{
    using System.Runtime.Serialization;
    using Newtonsoft.Json;

    [DataContract]
    [JsonObject]
    public class RibbonCommand
    {
        [DataMember(Name = "configuration")]
        [JsonProperty(PropertyName = "configuration")]
        public string CommandConfig { get; set; }
    }
}
