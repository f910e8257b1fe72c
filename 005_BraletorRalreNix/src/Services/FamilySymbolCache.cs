/*
 * Keeps, for each open Revit document, an in-memory map from family symbol element id to its
 * family name, type name and RfaId, and answers lookups against the current document's map. A
 * document's map is created and filled from a full scan when one of its views is activated, then
 * kept in step by the document-changed handler, which adds, updates and removes records. Closing a
 * document records its path, and the closed handler drops the map stored under that path. Every
 * lookup and edit goes through ResolveCache, which picks the map for CurrentDocumentId and does
 * nothing, or returns the fallback, when that document has no map yet. Init must be called first,
 * because nothing is cached until the handlers are subscribed.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Events;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.Interfaces;
using Braletor.RalreNix.Schemas;

namespace Braletor.RalreNix.Services
{
    public class FamilySymbolCache : RevitService, IFamilySymbolCache
    {
        /// <summary>
        /// Outer key is a document id string and inner key is the element's integer id.
        /// </summary>
        private ConcurrentDictionary<string, ConcurrentDictionary<int?, FamilySymbolData>> Caches { get; } = new ConcurrentDictionary<string, ConcurrentDictionary<int?, FamilySymbolData>>();

        /// <summary>
        /// Maps the integer id from the closing event to the document path, so the closed event,
        /// which carries only the id, can find which cache to drop.
        /// </summary>
        private ConcurrentDictionary<int, string> DocumentsClosing { get; } = new ConcurrentDictionary<int, string>();

        /// <summary>
        /// Set only for the length of a change event, and reset in its finally block, so lookups
        /// made outside the handler fall back to the active document.
        /// </summary>
        private string ChangedDocumentId { get; set; }

        /// <summary>
        /// Lookups use the active document, except while a change event is handled, when the
        /// changed document's cache is used.
        /// </summary>
        private string CurrentDocumentId => ChangedDocumentId ?? UIApp.ActiveUIDocument.Document.DocumentId();

        public int? GetFamilySymbolId(long? rfaId, string familyTypeName)
        {
            // Example: with rfaId 42 and an empty or null type name, the key of the first record
            // with RfaId 42 is returned whatever its type name; with type name "A", only a record
            // with RfaId 42 and name "A" matches. Returns null when no record matches or the
            // document has no cache.
            return ResolveCache<int?>(cache =>
            {
                // Returns the first record whose RfaId and family type name both match.
                var kvOfRefid = cache.FirstOrDefault(key => key.Key != null && cache[key.Key].RfaId.Equals(rfaId)
                    && (string.IsNullOrEmpty(familyTypeName) || cache[key.Key].FamilySymbolName.Equals(familyTypeName)));
                if (kvOfRefid.Value == null) return null;
                return kvOfRefid.Value.FamilySymbolName.Equals(familyTypeName)
                    ? kvOfRefid.Key
                    : (string.IsNullOrEmpty(familyTypeName) ? kvOfRefid.Key : null);
            }, () => null);
        }

        public bool HasFamily(string familyName)
        {
            return HasRecord(value => value.FamilyName.Equals(familyName));
        }

        public bool HasFamilySymbol(string familyName, string familySymbolName)
        {
            return HasRecord(value => value.FamilyName.Equals(familyName) && value.FamilySymbolName.Equals(familySymbolName));
        }

        public bool HasGoujianwuFamily(long? rfaId, string familyName)
        {
            return HasRecord(value => value.RfaId.Equals(rfaId) && value.FamilyName.Equals(familyName));
        }

        /// <summary>
        /// Until this runs nothing is cached; a document's cache is first created on a view
        /// activation, not on open.
        /// </summary>
        public void Init()
        {
            UIApp.Application.DocumentClosing += Application_DocumentClosing;
            UIApp.Application.DocumentClosed += Application_DocumentClosed;
            UIApp.Application.DocumentChanged += Application_DocumentChanged;
            UIApp.ViewActivated += UIApp_ViewActivated;
        }

        private void AddClosingDocument(int documentId, string path)
        {
            DocumentsClosing.TryAdd(documentId, path);
        }

        private void AddRecord(int id, string familyName, string familySymbolName, long rfaId)
        {
            // TryAdd keeps an existing record for the same id, so rescans never overwrite data.
            ResolveCache(cache => cache.TryAdd(id, new FamilySymbolData
            {
                FamilyName = familyName,
                FamilySymbolName = familySymbolName,
                RfaId = rfaId
            }));
        }

        private void AddRecords(System.Collections.Generic.IEnumerable<FamilySymbol> symbols)
        {
            symbols.ToList().ForEach(symbol =>
            {
                // A null RfaId string converts to 0; a non-numeric one throws, which ends the rest
                // of the batch.
                AddRecord(
                    symbol.Id.IntegerValue,
                    symbol.Family.Name,
                    symbol.Name,
                    Convert.ToInt64(symbol.ReadData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.RfaIdFieldName)));
            });
        }

        private void Application_DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            try
            {
                var document = e.GetDocument();
                // Set before any record call so ResolveCache targets the changed document rather
                // than the active one; if that document has no cache, every change is dropped.
                ChangedDocumentId = document.DocumentId();
                var filter = new ElementClassFilter(typeof(FamilySymbol));
                var addedElements = e.GetAddedElementIds(filter);
                // Deleted ids are not class-filtered; removing an id that is not cached does
                // nothing.
                var deletedElements = e.GetDeletedElementIds();
                var modifiedElements = e.GetModifiedElementIds(filter);
                AddRecords(addedElements.Select(id => document.GetElement(id)).Cast<FamilySymbol>());
                UpdateRecords(modifiedElements.Select(id => document.GetElement(id)).Cast<FamilySymbol>());
                RemoveRecords(deletedElements);
            }
            catch (Exception ex)
            {
                // An exception here skips the remaining steps of this event, so those changes are
                // not reflected.
                Error(ex);
            }
            finally
            {
                ChangedDocumentId = null;
            }
        }

        private void Application_DocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            try
            {
                // Only runs if a closing event was recorded for this id; otherwise no cache is
                // removed.
                RemoveDocumentCache(e.DocumentId);
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        private void Application_DocumentClosing(object sender, DocumentClosingEventArgs e)
        {
            try
            {
                AddClosingDocument(e.DocumentId, e.Document.PathName);
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        private void ChangeDocument(Document document)
        {
            // ChangeDocument(string) returns true even when the cache already exists, so every
            // activation rescans the whole document; existing records stay as they are because
            // AddRecord uses TryAdd.
            if (ChangeDocument(document.DocumentId()))
            {
                new FilteredElementCollector(document)
                    .OfClass(typeof(FamilySymbol))
                    .Cast<FamilySymbol>()
                    .ToList().ForEach(symbol =>
                    {
                        AddRecord(
                            symbol.Id.IntegerValue,
                            symbol.Family.Name,
                            symbol.Name,
                            Convert.ToInt64(symbol.ReadData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.RfaIdFieldName)));
                    });
            }
        }

        private bool ChangeDocument(string id)
        {
            try
            {
                Caches.TryAdd(id, new ConcurrentDictionary<int?, FamilySymbolData>());
                return true;
            }
            catch (Exception ex)
            {
                Error(ex);
                return false;
            }
        }

        private bool HasRecord(System.Func<FamilySymbolData, bool> selector)
        {
            // Reads through TryGetValue so a key removed during the scan is skipped; a null
            // selector yields false, as does a document with no cache.
            return ResolveCache(cache => cache.Keys.Any(key => cache.TryGetValue(key, out FamilySymbolData data) && (selector?.Invoke(data) ?? false)), () => false);
        }

        private void RemoveCache(string id)
        {
            Caches.TryRemove(id, out ConcurrentDictionary<int?, FamilySymbolData> cache);
        }

        private void RemoveDocumentCache(int documentId)
        {
            if (!DocumentsClosing.ContainsKey(documentId)) return;
            // The cache is removed by the path recorded at closing, not by the integer id.
            RemoveCache(DocumentsClosing[documentId]);
            DocumentsClosing.TryRemove(documentId, out string path);
        }

        private void RemoveRecord(int id)
        {
            ResolveCache(cache => cache.TryRemove(id, out FamilySymbolData record));
        }

        private void RemoveRecords(System.Collections.Generic.IEnumerable<ElementId> symbols)
        {
            symbols.Select(id => id.IntegerValue).ToList().ForEach(RemoveRecord);
        }

        private void ResolveCache(System.Action<ConcurrentDictionary<int?, FamilySymbolData>> resolved,
            System.Action failed = null)
        {
            if (Caches.TryGetValue(CurrentDocumentId, out ConcurrentDictionary<int?, FamilySymbolData> cache))
            {
                resolved?.Invoke(cache);
            }
            else
            {
                failed?.Invoke();
            }
        }

        private T ResolveCache<T>(System.Func<ConcurrentDictionary<int?, FamilySymbolData>, T> resolved,
            System.Func<T> failed = null)
        {
            // When the cache exists but resolved is null, or the cache is missing and failed is
            // null, default(T) is returned.
            if (Caches.TryGetValue(CurrentDocumentId, out ConcurrentDictionary<int?, FamilySymbolData> cache))
            {
                if (resolved != null) return resolved.Invoke(cache);
            }
            else if (failed != null)
            {
                return failed.Invoke();
            }
            return default(T);
        }

        private void UIApp_ViewActivated(object sender, ViewActivatedEventArgs e)
        {
            try
            {
                ChangeDocument(UIApp.ActiveUIDocument.Document);
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        private void UpdateRecord(int id, string familyName, string familySymbolName, long? rfaId)
        {
            ResolveCache(cache =>
            {
                // Only replaces existing records; a modified symbol that was never cached is
                // ignored.
                if (!cache.ContainsKey(id)) return;
                cache[id] = new FamilySymbolData
                {
                    RfaId = rfaId,
                    FamilyName = familyName,
                    FamilySymbolName = familySymbolName
                };
            });
        }

        private void UpdateRecords(System.Collections.Generic.IEnumerable<FamilySymbol> symbols)
        {
            symbols.ToList().ForEach(symbol =>
            {
                UpdateRecord(
                    symbol.Id.IntegerValue,
                    symbol.Family.Name,
                    symbol.Name,
                    Convert.ToInt64(symbol.ReadData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.RfaIdFieldName)));
            });
        }
    }
}
