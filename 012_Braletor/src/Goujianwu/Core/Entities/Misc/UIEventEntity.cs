/*
 * A UI event name and path, read and written by DataContract under the keys event and path.
 */
namespace Braletor.Goujianwu.Core.Entities.Misc
{
    using System.Runtime.Serialization;

    [DataContract]
    public class UIEventEntity
    {
        [DataMember(Name = "event")]
        public string Event { get; set; }

        [DataMember(Name = "path")]
        public string Path { get; set; }
    }
}
