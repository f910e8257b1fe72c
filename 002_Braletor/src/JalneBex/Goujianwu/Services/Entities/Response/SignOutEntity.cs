/*
 * Sign-out response that reads its nullable "id" key into VirtualUserId.
 */
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Response
{
    [DataContract]
    public class SignOutEntity
    {
        #region Properties ...
        [DataMember(Name = "id")] public long? VirtualUserId { get; set; }
        #endregion
    }
}
