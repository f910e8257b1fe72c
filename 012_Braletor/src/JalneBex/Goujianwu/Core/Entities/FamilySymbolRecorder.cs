/*
 * Keeps one map per document path, each mapping integer ids to family and symbol names with an Rfa
 * id, in a single shared instance. ChangeDocument selects or creates the map for a path. Every
 * record method and query then acts on that current map only, so ChangeDocument must be called
 * first; before that, records go to a map held outside the cache. AddClosingDocument notes a
 * document id with its path, and RemoveDocumentCache later empties and discards that path's map.
 * Name queries use ordinal, case-sensitive String.Equals.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Braletor.JalneBex.Goujianwu.Core.Entities
{
    public class FamilySymbolRecorder
    {
        /// <summary>
        /// The private constructor makes this the only instance, so every caller shares its state.
        /// </summary>
        public static FamilySymbolRecorder Recorder { get; } = new FamilySymbolRecorder();

        /// <summary>
        /// Maps a document id to its path until RemoveDocumentCache consumes the entry.
        /// </summary>
        private IDictionary<int, String> DocumentsClosing { get; } =
            new ConcurrentDictionary<int, string>();

        private IDictionary<String, IDictionary<Nullable<Int32>, FamilySymbolData>> Cache { get; }
            = new ConcurrentDictionary<String, IDictionary<Nullable<Int32>, FamilySymbolData>>();

        /// <summary>
        /// After ChangeDocument this is the same object as a Cache entry, so writes here update the
        /// cache too.
        /// </summary>
        private IDictionary<Nullable<Int32>, FamilySymbolData> DocumentFamilyList { get; set; }
            = new ConcurrentDictionary<Int32?, FamilySymbolData>();

        private FamilySymbolRecorder() { }

        private String CurrentDocument { get; set; }

        /// <summary>
        /// A second call with the same id keeps the first path.
        /// </summary>
        public void AddClosingDocument(Int32 documentId, String path)
        {
            if (this.DocumentsClosing.ContainsKey(documentId) == false)
                this.DocumentsClosing.Add(documentId, path);
        }

        public void RemoveDocumentCache(Int32 documentId)
        {
            if (this.DocumentsClosing.ContainsKey(documentId) == false)
                return;
            // Clears the cached map of the closing document before its path entry is dropped.
            if (this.Cache.ContainsKey(this.DocumentsClosing[documentId]))
                this.Cache[this.DocumentsClosing[documentId]].Clear();
            // If this path is the current document, DocumentFamilyList still refers to the now
            // empty map until the next ChangeDocument.
            this.RemoveCache(this.DocumentsClosing[documentId]);
            this.DocumentsClosing.Remove(documentId);
        }

        /// <summary>
        /// A duplicate id is ignored, so the first record for an id stays until UpdateRecord or
        /// RemoveRecord changes it.
        /// </summary>
        public void AddRecord(int id, String familyName, String familySymbolName, long rfaId)
        {
            if (this.DocumentFamilyList.ContainsKey(id))
                return;

            this.DocumentFamilyList.Add(id, new FamilySymbolData
            {
                FamilyName = familyName,
                FamilySymbolName = familySymbolName,
                RfaId = rfaId
            });
        }

        /// <summary>
        /// Returns true only when the path had no map yet; for example, the first call with a path
        /// returns true and a repeat returns false.
        /// </summary>
        public Boolean ChangeDocument(String path)
        {
            Boolean toReturn = this.Cache.ContainsKey(path) == false;
            if (toReturn)
            {
                this.Cache.Add(path, new ConcurrentDictionary<int?, FamilySymbolData>());
            }

            this.CurrentDocument = path;
            this.DocumentFamilyList = this.Cache[path];

            return toReturn;
        }

        /// <summary>
        /// Returns the id of a matching record, or null when none matches. A null rfaId matches
        /// only records whose RfaId is null. Example: with record 5 holding (10, "Door"), the
        /// arguments (10, "Door") give 5. With several matches, the result follows the dictionary's
        /// unspecified order.
        /// </summary>
        public Nullable<Int32> GetFamilyId(Nullable<Int64> rfaId, String familyName)
        {
            return this.DocumentFamilyList.Keys.FirstOrDefault(key =>
                key != null &&
                this.DocumentFamilyList[key].RfaId.Equals(rfaId) &&
                this.DocumentFamilyList[key].FamilyName.Equals(familyName));
        }

        public Nullable<Int32> GetFamilySymbolId(Nullable<Int64> rfaId, String familyTypeName)
        {
            return this.DocumentFamilyList.Keys.FirstOrDefault(key =>
                key != null &&
                this.DocumentFamilyList[key].RfaId.Equals(rfaId) &&
                this.DocumentFamilyList[key].FamilySymbolName.Equals(familyTypeName));
        }

        public Boolean HasFamily(String familyName)
        {
            return this.DocumentFamilyList.Values.Any(value => value != null && value.FamilyName.Equals(familyName));
        }

        public Boolean HasFamilySymbol(String familyName, String familySymbolName)
        {
            return this.DocumentFamilyList.Keys.Any(key =>
            {
                if (key == null)
                {
                    return false;
                }

                FamilySymbolData data = this.DocumentFamilyList[key];
                return data.FamilyName.Equals(familyName) && data.FamilySymbolName.Equals(familySymbolName);
            });
        }

        private void RemoveCache(String id)
        {
            if (this.Cache.ContainsKey(id))
            {
                this.Cache.Remove(id);
            }
        }

        public void RemoveRecord(int id)
        {
            if (this.DocumentFamilyList.ContainsKey(id))
            {
                this.DocumentFamilyList.Remove(id);
            }
        }

        /// <summary>
        /// Only replaces an existing id and ignores an unknown one, while AddRecord only inserts.
        /// </summary>
        public void UpdateRecord(int id, String familyName, String familySymbolName, Nullable<Int64> rfaId)
        {
            if (this.DocumentFamilyList.ContainsKey(id) == false)
                return;

            this.DocumentFamilyList[id] = new FamilySymbolData
            {
                RfaId = rfaId,
                FamilyName = familyName,
                FamilySymbolName = familySymbolName
            };
        }
    }
}
