/*
 * A notification read by DataContract from the keys content, image, title and url, with content
 * holding several lines of text.
 */
namespace Braletor.Goujianwu.Core.Entities.Misc
{
    using System.Runtime.Serialization;

    [DataContract]
    public class NotificationEntity
    {
        [DataMember(Name = "content")]
        public string[] Content { get; set; }

        [DataMember(Name = "image")]
        public string Image { get; set; }

        [DataMember(Name = "title")]
        public string Title { get; set; }

        [DataMember(Name = "url")]
        public string Url { get; set; }
    }
}
