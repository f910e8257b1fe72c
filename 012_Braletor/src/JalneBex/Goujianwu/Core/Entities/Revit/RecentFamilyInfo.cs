/*
 * Recently used family entry; its data-contract keys are the property names, since no names are
 * given.
 */
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Revit {
    [DataContract]
    public class RecentFamilyInfo {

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
