/*
 * Defines the data-contract shape of a sign-in request, along with an extension that turns a
 * Trigger value into a lower-camel-case name.
 */
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Request
{
    public static class TriggerMixin
    {
        public static string Name(this Trigger trigger)
        {
            var name = System.Enum.GetName(typeof (Trigger), trigger);
            // Lowercases only the first letter, so ContextMenu becomes "contextMenu". An undefined
            // enum value makes GetName return null, and this line then throws.
            return name.Substring(0, 1).ToLower() + name.Substring(1);
        }
    }
    [DataContract]
    public class SigninEntity
    {
        [DataMember(Name = "dest")]
        public string Destination { get; set; }

        [DataMember(Name = "loginname")]
        public string LoginName { get; set; }

        [DataMember(Name = "confidential")]
        public string MachineEntity { get; set; }
        [DataMember(Name = "password")]
        public string Password { get; set; }
        [DataMember(Name = "rememberMe")]
        public string RememberMe { get; set; } = "on";
    }
}
