using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.Goujianwu.Services.Entities
{
    /// <summary>
    /// Body of a track report; no caller fills it yet, so it carries no members.
    /// </summary>
    [DataContract]
    [JsonObject]
    class RequestTrackEntity
    {
    }
}
