using System.Runtime.Serialization;
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Category;
using Newtonsoft.Json;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family {
    [DataContract]
    [JsonObject]
    public class RfaFilePrivateEntity : RfaFileEntity {

        /// <summary>
        /// Defaults to NotFound when the field is absent. An explicit null still overwrites it.
        /// </summary>
        [DataMember(Name = "jobStatus")]
        [JsonProperty(PropertyName = "jobStatus")]
        public RfaJobStatus? JobStatus { get; set; } = RfaJobStatus.NotFound;
    }
}
