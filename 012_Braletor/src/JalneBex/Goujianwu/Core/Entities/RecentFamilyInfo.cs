/*
 * Serializable record of a recent family's name, category, document name and type, and Rfa id.
 * DataMember has no Name, so keys match the property names.
 */
using System;
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Core.Entities
{
    [DataContract]
    public class RecentFamilyInfo
    {
        [DataMember]
        public String FamilyName { get; set; }
        [DataMember]
        public String CategoryId { get; set; }
        [DataMember]
        public String DocumentName { get; set; }
        [DataMember]
        public String DocumentType { get; set; }

        [DataMember]
        public Nullable<Int64> RfaId { get; set; }
    }
}
