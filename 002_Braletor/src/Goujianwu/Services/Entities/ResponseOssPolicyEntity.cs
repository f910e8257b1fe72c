namespace Braletor.Goujianwu.Services.Entities
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using JetBrains.Annotations;
    using Newtonsoft.Json;

    [JsonObject]
    [DataContract]
    internal class ResponseOssPolicyEntity
    {
        /// <summary>
        /// These members are internal, so Newtonsoft.Json maps them only because of the
        /// JsonProperty attributes.
        /// </summary>
        [JsonProperty(PropertyName = "host")]
        [DataMember(Name = "host")]
        internal string Host { get; set; }

        [JsonProperty(PropertyName = "formParameters")]
        [DataMember(Name = "formParameters")]
        internal IDictionary<string, string> FormParameters { [UsedImplicitly] get; set; }

        /// <summary>
        /// Key of the uploaded object, under which the store id is asked for afterwards.
        /// </summary>
        [JsonProperty(PropertyName = "objectKey")]
        [DataMember(Name = "objectKey")]
        internal string ObjectKey { get; set; }
    }
}
