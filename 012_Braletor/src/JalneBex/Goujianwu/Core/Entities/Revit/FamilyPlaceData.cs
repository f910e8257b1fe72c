/*
 * Inputs for placing a family: callback, name, path, type names, ids and a type count.
 */
using System;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Revit {

    public class FamilyPlaceData {
        public Action<long?> Callback { get; set; }

        public string FamilyName { get; set; }

        public string FamilyPath { get; set; }

        public string FamilyTypeName { get; set; }

        public string[] FamilyTypes { get; set; }

        /// <summary>
        /// Both element ids start at -1 rather than 0 until set.
        /// </summary>
        public int FamilyId { get; set; } = -1;

        public int FamilySymbolId { get; set; } = -1;

        public long? RfaFileId { get; set; }

        public long? RfaId { get; set; }

        public int TypeCount { get; set; }
    }
}
