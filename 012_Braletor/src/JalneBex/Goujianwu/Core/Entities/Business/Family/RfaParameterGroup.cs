/*
 * Named group of parameters, with a nullable size that stays null when the JSON omits it.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family {
    [DataContract]
    [JsonObject]
    public class RfaParameterGroup : NamedObject {

        /// <summary>
        /// Read from the "parameterValues" key.
        /// </summary>
        [DataMember(Name = "parameterValues")]
        [JsonProperty(PropertyName = "parameterValues")]
        public RfaParameter[] Parameters { get; set; }

        [DataMember(Name = "size")]
        [JsonProperty(PropertyName = "size")]
        public int? Size { get; set; }
    }
}
