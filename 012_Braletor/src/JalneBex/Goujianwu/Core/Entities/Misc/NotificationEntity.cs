/*
 * Notification payload with title, image and url strings, and its content as an array of strings.
 */
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Misc {

    [DataContract]
    public class NotificationEntity {

        [DataMember(Name = "title")]
        public string Title { get; set; }

        [DataMember(Name = "image")]
        public string Image { get; set; }

        [DataMember(Name = "content")]
        public string[] Content { get; set; }

        [DataMember(Name = "url")]
        public string Url { get; set; }
    }
}
