/*
 * Keeps a single shared store of family symbol records, one table per document path.
 * ChangeDocument selects the table for a path, creating it if needed, and every add, update,
 * remove and lookup then works on that current table until the next switch. Closing takes two
 * steps: AddClosingDocument maps a document id to its path, and RemoveDocumentCache clears and
 * drops that path's table. Records added before the first ChangeDocument go into a starting table
 * that the per-path cache never holds.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Braletor.JalneBex.Goujianwu.Core.Entities.Revit {

    public class FamilySymbolRecorder {
        public static FamilySymbolRecorder Recorder { get; } = new FamilySymbolRecorder();

        private FamilySymbolRecorder() { }

        private string CurrentDocument { get; set; }

        private IDictionary<string, IDictionary<int?, FamilySymbolData>> Cache { get; } =
            new ConcurrentDictionary<string, IDictionary<int?, FamilySymbolData>>();

        /// <summary>
        /// The current table is the same object as the Cache entry for the chosen path, so writes
        /// through either are shared.
        /// </summary>
        private IDictionary<int?, FamilySymbolData> DocumentFamilyList { get; set; } =
            new ConcurrentDictionary<int?, FamilySymbolData>();

        private IDictionary<int, string> DocumentsClosing { get; } =
            new ConcurrentDictionary<int, string>();

        /// <summary>
        /// Keeps the first path given for an id; later calls with the same id are ignored.
        /// </summary>
        public void AddClosingDocument(int documentId, string path) {
            if (DocumentsClosing.ContainsKey(documentId))
                return;

            this.DocumentsClosing.Add(documentId, path);
        }

        /// <summary>
        /// An existing id is left untouched; UpdateRecord replaces a record instead.
        /// </summary>
        public void AddRecord(int id, string familyName, string familySymbolName, long rfaId) {
            if (this.DocumentFamilyList.ContainsKey(id))
                return;

            this.DocumentFamilyList.Add(id,
                new FamilySymbolData {
                    FamilyName = familyName,
                    FamilySymbolName = familySymbolName,
                    RfaId = rfaId,
                });
        }

        /// <summary>
        /// Returns true only when the path had no table yet: the first call with a path returns
        /// true, and a repeat call returns false.
        /// </summary>
        public bool ChangeDocument(string path) {
            var isNew = !this.Cache.ContainsKey(path);
            if (isNew)
                Cache.Add(path, new ConcurrentDictionary<int?, FamilySymbolData>());
            CurrentDocument = path;
            DocumentFamilyList = Cache[path];
            return isNew;
        }

        /// <summary>
        /// Returns the first id whose record matches both rfa id and family name, or null if none
        /// does. A null rfaId matches records whose RfaId is null.
        /// </summary>
        public int? GetFamilyId(long? rfaId, string familyName) {
            return DocumentFamilyList.Keys.FirstOrDefault(key =>
                key != null
                && DocumentFamilyList[key].RfaId.Equals(rfaId)
                && DocumentFamilyList[key].FamilyName.Equals(familyName)
            );
        }

        public int? GetFamilySymbolId(long? rfaId, string familyTypeName) {
            return DocumentFamilyList.Keys.FirstOrDefault(key =>
                key != null
                && DocumentFamilyList[key].RfaId.Equals(rfaId)
                && DocumentFamilyList[key].FamilySymbolName.Equals(familyTypeName)
            );
        }

        /// <summary>
        /// Matches on family name alone, ignoring rfa id.
        /// </summary>
        public bool HasFamily(string familyName) {
            return DocumentFamilyList.Values.Any(value => value != null && value.FamilyName.Equals(familyName));
        }

        public bool HasFamilySymbol(string familyName, string familySymbolName) {
            return DocumentFamilyList.Keys.Any(key => {
                if (key == null)
                    return false;
                var value = DocumentFamilyList[key];
                return value.FamilyName.Equals(familyName) 
                    && value.FamilySymbolName.Equals(familySymbolName);
            });
        }

        public void RemoveDocumentCache(int documentId) {
            // Does nothing for ids never passed to AddClosingDocument.
            if (!DocumentsClosing.ContainsKey(documentId))
                return;
            // Clears the table of the document that is closing.
            if (Cache.TryGetValue(DocumentsClosing[documentId], out var closingTable))
                closingTable.Clear();
            // Once the path is dropped from Cache, a later ChangeDocument for it starts an empty
            // table and returns true.
            RemoveCache(DocumentsClosing[documentId]);
            DocumentsClosing.Remove(documentId);
        }

        public void RemoveRecord(int id) {
            if (this.DocumentFamilyList.ContainsKey(id)) {
                this.DocumentFamilyList.Remove(id);
            }
        }

        /// <summary>
        /// Only replaces records for existing ids, swapping in a new object; unlike AddRecord, it
        /// accepts a null rfa id.
        /// </summary>
        public void UpdateRecord(int id, string familyName, string familySymbolName, long? rfaId) {
            if (!this.DocumentFamilyList.ContainsKey(id))
                return;
            DocumentFamilyList[id] = new FamilySymbolData {
                RfaId = rfaId,
                FamilyName = familyName,
                FamilySymbolName = familySymbolName,
            };
        }

        private void RemoveCache(string id) {
            if (this.Cache.ContainsKey(id))
                this.Cache.Remove(id);
        }
    }
}
