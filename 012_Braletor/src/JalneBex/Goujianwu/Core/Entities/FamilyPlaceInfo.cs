/*
 * Serializable Rfa file id, name, Rfa id and family type. Each DataMember sets an explicit Name,
 * so serialized keys differ from the property names.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Core.Entities
{
    [DataContract]
    public class FamilyPlaceInfo 
    {
        [DataMember(Name = "g_c_rfa_file_id")]
        public Nullable<Int64> RfaFileId { get; set; }

        [DataMember(Name = "g_c_rfa_name")]
        public String RfaName { get; set; }
        [DataMember(Name = "g_c_rfa_id")]
        public Nullable<Int64> RfaId { get; set; }
        [DataMember(Name = "g_c_family_type")]
        public String FamilyType { get;  set; }
    }
}
