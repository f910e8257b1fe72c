/*
 * Set of upload values read from JSON under the keys shown: an access id, callback body, host,
 * object key, policy and signature as strings, plus an expire value.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family {
    [DataContract]
    [JsonObject]
    public class UploadPolicy {

        [DataMember(Name = "accessId")]
        [JsonProperty(PropertyName = "accessId")]
        public string AccessId { get; set; }

        [DataMember(Name = "callbackBody")]
        [JsonProperty(PropertyName = "callbackBody")]
        public string CallbackBody { get; set; }

        /// <summary>
        /// Expire is a non-nullable long, so an absent field leaves it at 0, and missing cannot be
        /// told apart from zero.
        /// </summary>
        [DataMember(Name = "expire")]
        [JsonProperty(PropertyName = "expire")]
        public long Expire { get; set; }

        [DataMember(Name = "host")]
        [JsonProperty(PropertyName = "host")]
        public string Host { get; set; }

        [DataMember(Name = "objectKey")]
        [JsonProperty(PropertyName = "objectKey")]
        public string ObjectKey { get; set; }

        [DataMember(Name = "policy")]
        [JsonProperty(PropertyName = "policy")]
        public string Policy { get; set; }

        [DataMember(Name = "signature")]
        [JsonProperty(PropertyName = "signature")]
        public string Signature { get; set; }
    }
}
