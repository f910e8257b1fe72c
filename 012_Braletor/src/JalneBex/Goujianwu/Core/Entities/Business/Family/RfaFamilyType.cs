/*
 * One family type with its parameter groups and a display name.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family {

    [DataContract]
    [JsonObject]
    public class RfaFamilyType : NamedObject {

        [DataMember(Name = "groups")]
        [JsonProperty(PropertyName = "groups")]
        public RfaParameterGroup[] ParameterGroups { get; set; }

        /// <summary>
        /// Falls back to the Chinese word for "default" when Name is null, empty or whitespace.
        /// </summary>
        public string DisplayName => String.IsNullOrWhiteSpace(Name)? "默认" : Name;
    }
}
