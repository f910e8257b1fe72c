/*
 * Placement data for a family type, saved by DataContract under the prefixed names given in each
 * attribute, so renaming a property keeps its key.
 */
namespace Braletor.Goujianwu.Core.Entities.Misc
{
    using System.Runtime.Serialization;

    [DataContract]
    public class FamilyPlaceInfo
    {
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
