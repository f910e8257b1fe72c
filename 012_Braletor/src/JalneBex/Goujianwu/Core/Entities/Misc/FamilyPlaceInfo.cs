/*
 * Family placement record serialized by data contract under g_c_ prefixed keys, holding family
 * type, file id, rfa id and rfa name.
 */
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Misc {

    [DataContract]
    public class FamilyPlaceInfo {

        [DataMember(Name = "g_c_family_type")]
        public string FamilyType { get; set; }

        [DataMember(Name = "g_c_rfa_file_id")]
        public long? RfaFileId { get; set; }

        [DataMember(Name = "g_c_rfa_id")]
        public long? RfaId { get; set; }

        [DataMember(Name = "g_c_rfa_name")]
        public string RfaName { get; set; }
    }
}
