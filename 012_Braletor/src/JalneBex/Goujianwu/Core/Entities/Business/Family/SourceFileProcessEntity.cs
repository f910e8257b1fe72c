/*
 * Processing status for one source file: a nullable file id and a ProcessStatus value read from
 * the "status" key.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family {

    [DataContract]
    [JsonObject]
    public class SourceFileProcessEntity {

        [DataMember(Name = "sourceFileId")]
        [JsonProperty(PropertyName = "sourceFileId")]
        public long? SourceFileId { get; set; }

        [DataMember(Name = "status")]
        [JsonProperty(PropertyName = "status")]
        public ProcessStatus Status { get; set; }
    }
}
