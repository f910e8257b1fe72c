using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Braletor.Goujianwu.Services.Entities
{
    /// <summary>
    /// 企业共享资源创建的详细描述；no caller fills it yet, so it carries no members.
    /// </summary>
    [DataContract]
    [JsonObject]
    class RequestSharedResourceCreationEntity
    {
    }
}
