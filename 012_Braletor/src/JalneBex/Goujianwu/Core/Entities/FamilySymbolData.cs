/*
 * Pairs a family name and symbol name with a nullable Rfa id.
 */
using System;

namespace Braletor.JalneBex.Goujianwu.Core.Entities
{
    public class FamilySymbolData
    {
        public Nullable<long> RfaId { get; set; }
        public String FamilyName { get; set; }
        public String FamilySymbolName { get; set; }
    }
}
