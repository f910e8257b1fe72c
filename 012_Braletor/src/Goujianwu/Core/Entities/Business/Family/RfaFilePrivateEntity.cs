/*
 * A family file record that adds a job status, starting at NotFound; Json.NET keeps that default
 * when the jobStatus key is absent.
 */
namespace Braletor.Goujianwu.Core.Entities.Business.Family
{
    using System.Runtime.Serialization;
    using Newtonsoft.Json;

    [DataContract]
    [JsonObject]
    public class RfaFilePrivateEntity : RfaFileEntity
    {
        [DataMember(Name = "jobStatus")]
        [JsonProperty(PropertyName = "jobStatus")]
        public RfaJobStatus? JobStatus { get; set; } = RfaJobStatus.NotFound;
    }
}
