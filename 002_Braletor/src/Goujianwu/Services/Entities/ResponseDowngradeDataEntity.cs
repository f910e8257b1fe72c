namespace Braletor.Goujianwu.Services.Entities
{
    using System;
    using System.Runtime.Serialization;
    using Core.Interfaces.Model;
    using Newtonsoft.Json;
    using Tools.Basic;

    /// <summary>
    /// A downgrade job as the server reports it. CreateTime, LocalFilePath, PollingIndex and UserId
    /// are not sent by the server; the client fills them while it follows the job.
    /// </summary>
    [JsonObject]
    [DataContract]
    internal class ResponseDowngradeDataEntity : IDowngradeData
    {
        private EntityId _id;

        [JsonProperty(PropertyName = "id")]
        [DataMember(Name = "id")]
        public long? DowngradeId { get; set; }

        [JsonProperty(PropertyName = "name")]
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "sourceVersion")]
        [DataMember(Name = "sourceVersion")]
        public int? SourceVersion { get; set; }

        [JsonProperty(PropertyName = "status")]
        [DataMember(Name = "status")]
        public DowngradeStatus Status { get; set; }

        [JsonProperty(PropertyName = "targetVersion")]
        [DataMember(Name = "targetVersion")]
        public int? TargetVersion { get; set; }

        public DateTime CreateTime { get; set; }

        public string LocalFilePath { get; set; }

        public int PollingIndex { get; set; }

        public EntityId UserId { get; set; }

        /// <summary>
        /// Built from DowngradeId on first read and cached.
        /// </summary>
        public EntityId Id => _id ?? (_id = new EntityId(DowngradeId));
    }
}
