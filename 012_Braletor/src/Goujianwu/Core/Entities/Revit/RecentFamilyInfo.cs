/*
 * Record of a recently used family, saved by DataContract; members carry no explicit names, so the
 * property names themselves are the keys.
 */
namespace Braletor.Goujianwu.Core.Entities.Revit
{
    using System.Runtime.Serialization;

    [DataContract]
    public class RecentFamilyInfo
    {
        [DataMember]
        public string CategoryId { get; set; }

        [DataMember]
        public string DocumentName { get; set; }

        [DataMember]
        public string DocumentType { get; set; }

        [DataMember]
        public string FamilyName { get; set; }

        [DataMember]
        public long? RfaId { get; set; }
    }
}
