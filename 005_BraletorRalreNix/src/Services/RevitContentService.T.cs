/*
 * Keeps one in-memory list of family entries per open Revit document, keyed by document id, and
 * keeps that list in step with Revit events. A list is built by scanning all families when a
 * document opens or when one of its views becomes active. Later activations only prune stale
 * entries. DocumentChanged moves families whose types or instances were added to the front and
 * drops deleted ones, and closing a document discards its list. Subclasses supply the entry for a
 * new family, may veto change handling, and are told after each change. Init attaches the
 * handlers, so nothing is tracked before it runs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Events;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.UI.Interfaces;
using Size = System.Windows.Size;

namespace Braletor.RalreNix.Services
{
    /// <summary>
    /// Revit3D构件的基础服务。
    /// </summary>
    internal abstract class RevitContentService<T, TKey> : RevitContentService, IService where T: BaseEntity, ICompareKeyProvider<TKey> where TKey: IComparable
    {
        private IConverter<Family, T> _converter;

        private IImageSourceProvider<T> _thumbnailProvider;

        /// <summary>
        /// Lists are keyed by the DocumentId extension's string. A document has no entry until
        /// RefreshContents builds one, and its entry is removed when the document starts closing.
        /// </summary>
        private ConcurrentDictionary<string, ContentCollection> Families { get; } = new ConcurrentDictionary<string, ContentCollection>();

        /// <summary>
        /// Null when there is no active UI document or its list has not been built. Otherwise it
        /// returns the stored ContentCollection itself, not a copy, so changes made to it alter the
        /// cached state.
        /// </summary>
        public List<T> Items
        {
            get
            {
                if ((object)UIApp.ActiveUIDocument == null)
                {
                    return null;
                }
                return GetItems(UIApp.ActiveUIDocument.Document);
            }
        }

        /// <summary>
        /// Resolved on first use. Subclasses share the same instance, and each new
        /// ContentCollection receives it.
        /// </summary>
        protected IConverter<Family, T> Converter => _converter ?? (_converter = Container.GetService<IConverter<Family, T>>());

        /// <summary>
        /// Decides which newly added families get an entry, through a 60 by 60 thumbnail check.
        /// </summary>
        private IImageSourceProvider<T> RecentThumbnailProvider => _thumbnailProvider ?? (_thumbnailProvider = Container.GetService<IImageSourceProvider<T>>());

        /// <summary>
        /// Each call adds another set of subscriptions, so the handlers would run once per call,
        /// and nothing here removes them.
        /// </summary>
        public void Init()
        {
            UIApp.Application.DocumentChanged += Application_DocumentChanged;
            UIApp.Application.DocumentClosing += Application_DocumentClosing;
            UIApp.Application.DocumentOpened += Application_DocumentOpened;
            UIApp.Application.DocumentClosed += Application_DocumentClosed;
            UIApp.ViewActivated += UIApp_ViewActivated;
        }

        /// <summary>
        /// Called only from DocumentChanged, for each added Family. Initial lists come from
        /// Converter instead.
        /// </summary>
        protected abstract T CreateItem(Family family);

        protected virtual void OnContentChanged()
        {
        }

        protected virtual bool ShouldIgnoreChanges()
        {
            return false;
        }

        /// <summary>
        /// Runs updateAction only when the document has a list, then raises OnContentChanged. For
        /// an untracked document it does nothing. Failures are logged and not rethrown.
        /// </summary>
        protected void Update(Document document, Action<ContentCollection> updateAction)
        {
            try
            {
                ContentCollection value;
                if (Families.TryGetValue(document.DocumentId(), out value) && value != null)
                {
                    updateAction(value);
                    OnContentChanged();
                }
            }
            catch (Exception exception)
            {
                Error(exception);
            }
        }

        private void Application_DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            // Checked before anything else, so a subclass can suspend tracking, for example while
            // a command is running.
            if (ShouldIgnoreChanges())
            {
                return;
            }
            Document document = e.GetDocument();
            List<T> list = GetItems(document);
            // Documents without a built list are ignored here. Their families are picked up by the
            // full scan when the list is built.
            if (list == null)
            {
                return;
            }
            try
            {
                // Added ids are collected at family level. A new Family counts directly, and a new
                // FamilySymbol or FamilyInstance counts as its family. Null lookups are dropped
                // before Distinct, so placing three instances of one family yields one id.
                ICollection<ElementId> addedElementIds = e.GetAddedElementIds(FamilyFilter);
                ICollection<ElementId> addedElementIds2 = e.GetAddedElementIds(FamilySymbolFilter);
                IEnumerable<ElementId> symbolFamilyIds = addedElementIds2?.Select((ElementId id) => (document.GetElement(id) as FamilySymbol)?.Family?.Id);
                IEnumerable<ElementId> familyIds = addedElementIds.Merge(symbolFamilyIds);
                ICollection<ElementId> addedElementIds3 = e.GetAddedElementIds(FamilyInstanceFilter);
                IEnumerable<ElementId> instanceFamilyIds = addedElementIds3?.Select((ElementId id) => (document.GetElement(id) as FamilyInstance)?.Symbol?.Family?.Id);
                List<ElementId> addedIds = familyIds.Merge(instanceFamilyIds)?.Where((ElementId id) => (ElementId)null != id).Distinct().ToList();
                bool hasDeleted = false;
                // The ids to remove are the deleted ids plus any tracked ids that are also in the
                // added set. Removing the latter lets the re-created entry below land at the
                // front. For example, placing an instance of the fifth listed family removes that
                // entry and inserts a new one at index 0. Ids with no tracked entry are skipped.
                e.GetDeletedElementIds().Union(list.Select((T model) => model.Id.Value).Cast<ElementId>().Intersect(addedIds ?? new List<ElementId>())).ToList().ForEach(delegate (ElementId id)
                {
                    T removed = list.FirstOrDefault((T data) => data.Id.Value.Equals(id));
                    if ((BaseEntity)removed == null)
                    {
                        return;
                    }
                    hasDeleted = true;
                    list.Remove(removed);
                });
                addedIds?.ForEach(delegate (ElementId id)
                {
                    Family family;
                    if ((object)(family = document.GetElement(id) as Family) == null)
                    {
                        return;
                    }
                    // Ids that do not resolve to a Family are skipped. An entry is inserted only
                    // when the provider reports a 60 by 60 thumbnail, so a tracked family that
                    // fails this check was already removed above and is not put back.
                    T model = CreateItem(family);
                    if (RecentThumbnailProvider.HasThumbnail(model, new Size(60.0, 60.0), null))
                    {
                        list.Insert(0, model);
                    }
                });
                // The change event fires whenever any id was added or any entry was removed, even
                // if no entry was inserted.
                if ((addedIds != null && addedIds.Any()) || hasDeleted)
                {
                    OnContentChanged();
                }
            }
            catch (Exception exception)
            {
                Error(exception);
            }
        }

        private void Application_DocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            // Lets listeners refresh after a close. The list itself was already dropped in
            // DocumentClosing, while e.Document could still be used to compute its key.
            OnContentChanged();
        }

        private void Application_DocumentClosing(object sender, DocumentClosingEventArgs e)
        {
            try
            {
                string id = e.Document.DocumentId();
                ContentCollection value;
                Families.TryRemove(id, out value);
            }
            catch (Exception exception)
            {
                Error(exception);
            }
        }

        private void Application_DocumentOpened(object sender, DocumentOpenedEventArgs e)
        {
            RefreshContents(e.Document);
        }

        /// <summary>
        /// Returns the stored collection itself, or null for an untracked document.
        /// </summary>
        private List<T> GetItems(Document document)
        {
            ContentCollection value;
            if (!Families.TryGetValue(document.DocumentId(), out value))
            {
                return null;
            }
            return value;
        }

        private void RefreshContents(Document document)
        {
            try
            {
                // Documents with no active view are not tracked here.
                if ((object)document.ActiveView == null)
                {
                    return;
                }
                // The first call for a document scans all its families. Later calls keep the list
                // and only prune it through Validate, never adding entries. The change event fires
                // in both cases.
                Families.AddOrUpdate(document.DocumentId(), (string id) => new ContentCollection(document, Converter), delegate (string id, ContentCollection collection)
                {
                    collection.Validate();
                    return collection;
                });
                OnContentChanged();
            }
            catch (Exception exception)
            {
                Error(exception);
            }
        }

        private void UIApp_ViewActivated(object sender, ViewActivatedEventArgs e)
        {
            // Switching to a view of another document builds or prunes that document's list, so
            // lists exist only for documents that were opened or had a view activated.
            RefreshContents(e.CurrentActiveView.Document);
        }

        /// <summary>
        /// A list of entries bound to one document and one converter, filled once from the document
        /// when it is constructed.
        /// </summary>
        internal class ContentCollection : List<T>
        {
            public ContentCollection(Document document, IConverter<Family, T> converter, bool desc = true)
            {
                Document = document;
                Converter = converter;
                Desc = desc;
                Initialize();
            }

            public IConverter<Family, T> Converter { get; }

            /// <summary>
            /// When true, the default, entries are ordered by descending ProviderCompareKey.
            /// </summary>
            private bool Desc { get; }

            private Document Document { get; }

            /// <summary>
            /// Removes every entry whose name differs from the name of the Family its id points to.
            /// This covers both renamed and deleted families, because a missing family gives a null
            /// name. Indices are removed from highest to lowest so earlier removals do not shift
            /// the rest: stale entries at 1 and 3 are removed as 3, then 1.
            /// </summary>
            internal void Validate()
            {
                (from item in this
                 where !item.Name.Equals((Document.GetElement((ElementId)item.Id.Value) as Family)?.Name)
                 select IndexOf(item)).OrderByDescending((int index) => index).ToList().ForEach(RemoveAt);
            }

            private void Initialize()
            {
                // Takes every Family element with a non-blank name, converts it, and drops null
                // conversions.
                IEnumerable<T> enumerable = from family in new FilteredElementCollector(Document).OfClass(typeof(Family)).Cast<Family>()
                                                           where !string.IsNullOrWhiteSpace(family.Name)
                                                           select family into family
                                                           select Converter.Convert(family) into recent
                                                           where (BaseEntity)recent != null
                                                           select recent;
                // With the default Desc, entries with the largest ProviderCompareKey come first,
                // such as the latest access time when the key is a DateTime.
                enumerable = (Desc ? enumerable.OrderByDescending((T recent) => recent.ProviderCompareKey()) : enumerable.OrderBy((T recent) => recent.ProviderCompareKey()));
                enumerable.ToList().ForEach(Add);
            }
        }
    }
}
