/*
 * Holds the input for placing a family: file and Rfa ids, names and path, the type list and count,
 * and a callback taking a nullable Int64.
 */
using System;

namespace Braletor.JalneBex.Goujianwu.Core.Entities
{
    public class FamilyPlaceData
    {
        public Nullable<Int64> RfaFileId { get; set; }
        public Nullable<Int64> RfaId { get; set; }

        public String FamilyName { get; set; }

        public String FamilyPath { get; set; }

        public String FamilyTypeName { get; set; }

        public Int32 TypeCount { get; set; }

        /// <summary>
        /// Both ids start at -1 rather than 0.
        /// </summary>
        public Int32 FamilyId { get; set; } = -1;
        public Int32 FamilySymbolId { get; set; } = -1;

        public String[] FamilyTypes { get; set; }

        public Action<Nullable<Int64>> Callback { get; set; }
    }
}
