/*
 * Holds the user profile returned by the server: id, name, email, mobile and avatar, plus account
 * type and user type read as enums.
 */
namespace Braletor.Goujianwu.Services.Entities
{
    using System.Runtime.Serialization;
    using Core.Entities.Domain;
    using JetBrains.Annotations;
    using Newtonsoft.Json;

    [DataContract]
    [JsonObject]
    public class ResponseUserEntity
    {
        /// <summary>
        /// Not nullable, so if the reply has no accountType this keeps the enum's default value of
        /// zero.
        /// </summary>
        [DataMember(Name = "accountType")]
        [JsonProperty(PropertyName = "accountType")]
        public AccountType AccountType { get; [UsedImplicitly] set; }

        [DataMember(Name = "avatar")]
        [JsonProperty(PropertyName = "avatar")]
        public string Avatar { get; [UsedImplicitly] set; }

        [DataMember(Name = "email")]
        [JsonProperty(PropertyName = "email")]
        public string Email { get; [UsedImplicitly] set; }

        /// <summary>
        /// Nullable, unlike the two enum fields, so a missing id reads as null.
        /// </summary>
        [DataMember(Name = "id")]
        [JsonProperty(PropertyName = "id")]
        public long? Id { get; [UsedImplicitly] set; }

        [DataMember(Name = "mobile")]
        [JsonProperty(PropertyName = "mobile")]
        public string Mobile { get; [UsedImplicitly] set; }

        [DataMember(Name = "name")]
        [JsonProperty(PropertyName = "name")]
        public string Name { get; [UsedImplicitly] set; }

        /// <summary>
        /// Like AccountType, a missing key leaves the default zero value.
        /// </summary>
        [DataMember(Name = "type")]
        [JsonProperty(PropertyName = "type")]
        public UserType UserType { get; [UsedImplicitly] set; }
    }
}
