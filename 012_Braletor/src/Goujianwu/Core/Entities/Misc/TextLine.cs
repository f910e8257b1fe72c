/*
 * A typed line of text read from JSON.
 */
namespace Braletor.Goujianwu.Core.Entities.Misc
{
    using System.Runtime.Serialization;

    [DataContract]
    public class TextLine
    {
        [DataMember(Name = "content")]
        public string Content { get; set; }

        /// <summary>
        /// Not a DataMember, so never serialized; prefixes eight spaces, and a null Content gives
        /// just the spaces.
        /// </summary>
        public string IndentedContent => "        " + Content;

        [DataMember(Name = "type")]
        public string Type { get; set; }
    }
}
