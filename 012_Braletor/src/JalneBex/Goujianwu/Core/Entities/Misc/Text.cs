/*
 * Text fragment with a content string and a type string.
 */
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Misc {

    [DataContract]
    public class Text {

        [DataMember(Name = "content")]
        public string Content { get; set; }

        [DataMember(Name = "type")]
        public string Type { get; set; }

        /// <summary>
        /// Prefixes eight spaces; a null Content yields only the spaces.
        /// </summary>
        public string IndentedContent => "        " + Content;
    }
}
