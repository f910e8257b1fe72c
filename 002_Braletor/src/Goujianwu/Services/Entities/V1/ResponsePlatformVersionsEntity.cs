/*
 * Reads, through the data contract serializer only, a platform name, a suffix and the list of
 * version strings for that platform.
 */
namespace Braletor.Goujianwu.Services.Entities.V1
{
    using System.Runtime.Serialization;
    using JetBrains.Annotations;

    [DataContract, UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal class ResponsePlatformVersionsEntity
    {
        [DataMember(Name = "platform")]
        public string Platform { get; set; }

        [DataMember(Name = "suffix")]
        public string Suffix { get; set; }

        [DataMember(Name = "versions")]
        public string[] Versions { get; set; }
    }
}
