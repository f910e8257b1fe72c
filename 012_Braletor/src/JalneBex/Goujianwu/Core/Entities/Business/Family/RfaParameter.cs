/*
 * One named parameter with its string value.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family {

    [DataContract]
    [JsonObject]
    public class RfaParameter : NamedObject {

        [DataMember(Name = "value")]
        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }

        /// <summary>
        /// Shows "-" when Value is null, empty or whitespace.
        /// </summary>
        public string DisplayValue => String.IsNullOrWhiteSpace(Value)? "-" : Value;

        /// <summary>
        /// Carries no DataMember attribute, so data-contract serialization leaves it out.
        /// </summary>
        public bool IsParametric { get; set; }
    }
}
