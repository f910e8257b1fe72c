// Stand-in for the Revit API: event arguments of the application's document events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Events
{
    public class DocumentOpenedEventArgs : EventArgs
    {
        internal DocumentOpenedEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }

    public class DocumentCreatedEventArgs : EventArgs
    {
        internal DocumentCreatedEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }

    public class DocumentClosingEventArgs : EventArgs
    {
        internal DocumentClosingEventArgs(Document document)
        {
            Document = document;
            DocumentId = document.DocumentId;
        }

        public Document Document { get; }
        public int DocumentId { get; }
    }

    public class DocumentClosedEventArgs : EventArgs
    {
        internal DocumentClosedEventArgs(int documentId)
        {
            DocumentId = documentId;
        }

        public int DocumentId { get; }
    }

    public class ApplicationInitializedEventArgs : EventArgs
    {
        internal ApplicationInitializedEventArgs()
        {
        }
    }

    /// <summary>What one committed edit added, modified and deleted, and the names of its transactions.</summary>
    public class DocumentChangedEventArgs : EventArgs
    {
        private readonly Document document;
        private readonly ICollection<ElementId> added;
        private readonly ICollection<ElementId> modified;
        private readonly ICollection<ElementId> deleted;
        private readonly IList<string> transactionNames;

        internal DocumentChangedEventArgs(Document document, ICollection<ElementId> added, ICollection<ElementId> modified,
            ICollection<ElementId> deleted, IList<string> transactionNames)
        {
            this.document = document;
            this.added = added;
            this.modified = modified;
            this.deleted = deleted;
            this.transactionNames = transactionNames;
        }

        public Document GetDocument() => document;
        public ICollection<ElementId> GetAddedElementIds() => added.ToList();
        public ICollection<ElementId> GetAddedElementIds(ElementFilter filter) => Filter(added, filter);
        public ICollection<ElementId> GetModifiedElementIds() => modified.ToList();
        public ICollection<ElementId> GetModifiedElementIds(ElementFilter filter) => Filter(modified, filter);
        public ICollection<ElementId> GetDeletedElementIds() => deleted.ToList();
        public IList<string> GetTransactionNames() => transactionNames.ToList();

        private ICollection<ElementId> Filter(IEnumerable<ElementId> ids, ElementFilter filter) =>
            ids.Where(id => document.GetElement(id) is Element e && filter.Passes(e)).ToList();
    }
}
