/*
 * Tracks the Revit documents open in the session and answers queries about projects, categories
 * and library paths. Init hooks Revit's application events. Opened and created documents are
 * stored by their string document id, and closing records whether the closing document is the
 * active one. When the document closes, its entry is removed and ProjectClosed is raised, plus
 * ProjectChanged if it was active. Queries read either the active UI document or the stored
 * dictionary and return already completed tasks; most exceptions are logged through Error and
 * turned into failed results.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Favorite;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.IoC.Attributes;
using Document = Autodesk.Revit.DB.Document;

namespace Braletor.RalreNix.Services
{
    [ServiceImplementation(typeof(IRevitInfoService))]
    internal class RevitInfoService : RevitService, IRevitInfoService, IDocumentService
    {
        /// <summary>
        /// Keyed by the integer DocumentId from the closing event. Each value holds whether that
        /// document was active and its string id, so the closed handler, which has only
        /// e.DocumentId, can map back to the DocumentsDictionary key.
        /// </summary>
        private ConcurrentDictionary<int, Tuple<bool, string>> _documentClosing;

        private IConverter<Document, ProjectEntity> _documentConverter;
        /// <summary>
        /// Maps the string document id to its open Document. The opened and created handlers fill
        /// it and the closed handler empties it, and it is the source for GetDocument,
        /// GetOpenProjects and GetProject.
        /// </summary>
        private ConcurrentDictionary<string, Document> _documentsDictionary;

        /// <summary>
        /// Created on first access. ConcurrentDictionary lets event handlers and query callers read
        /// and write it without further locking.
        /// </summary>
        private ConcurrentDictionary<int, Tuple<bool, string>> DocumentClosing
        {
            get { return _documentClosing ?? (_documentClosing = new ConcurrentDictionary<int, Tuple<bool, string>>()); }
        }

        private IConverter<Document, ProjectEntity> DocumentConverter
        {
            get { return _documentConverter ?? (_documentConverter = Container.GetService<IConverter<Document, ProjectEntity>>()); }
        }

        private ConcurrentDictionary<string, Document> DocumentsDictionary
        {
            get { return _documentsDictionary ?? (_documentsDictionary = new ConcurrentDictionary<string, Document>()); }
        }

        /// <summary>
        /// An unknown id yields null rather than an exception.
        /// </summary>
        public Document GetDocument(string id)
        {
            Document document;
            DocumentsDictionary.TryGetValue(id, out document);
            return document;
        }

        /// <summary>
        /// The root node has no category of its own; only its children wrap the active document's
        /// categories, each carrying the requested depth.
        /// </summary>
        /// <summary>
        /// Adds the root to Revit's library paths, under its alias; an alias already there is
        /// pointed at the root's path.
        /// </summary>
        public Task<ResultWrapper> AddLocalContentRoot(FavoriteContentRootEntity root)
        {
            try
            {
                // The paths dictionary is edited and then passed back to SetLibraryPaths, so the
                // change is written in a single call.
                var paths = UIApp.Application.GetLibraryPaths();
                paths[root.Alias] = root.Path;
                UIApp.Application.SetLibraryPaths(paths);
                return Task.FromResult(ResultWrapper.CreateByBoolean(true));
            }
            catch (Exception e)
            {
                Error(e);
                return Task.FromResult(ResultWrapper.CreateByBoolean(false, e.Message));
            }
        }

        /// <summary>
        /// The category of the active document with that id, as a node without children.
        /// </summary>
        public Task<ResultWrapper<ICategory>> GetCategoryById(EntityId id)
        {
            try
            {
                // Only the document's top-level categories are searched, so the id of a
                // subcategory gives a failed result with a null value.
                var category = UIApp.ActiveUIDocument.Document.Settings.Categories.OfType<Category>()
                    .FirstOrDefault(c => new EntityId(c.Id.IntegerValue) == id);
                return Task.FromResult(ResultWrapper.CreateByBoolean(category != null, category == null ? null : (ICategory) new RevitCategory(category, 1)));
            }
            catch (Exception e)
            {
                Error(e);
                return Task.FromResult(ResultWrapper.CreateByBoolean<ICategory>(false, null, e.ToString()));
            }
        }

        public Task<ResultWrapper<ICategory>> GetCategoryTree(int depth)
        {
            try
            {
                // The Select stays lazy until ToList. Each child builds its own subcategories only
                // when its Children is first read, going down depth levels. For example, depth 2
                // gives each category its subcategories, and their Children are empty lists.
                var children = UIApp.ActiveUIDocument.Document.Settings.Categories.OfType<Category>().Select(category => new RevitCategory(category, depth)).Cast<ICategory>();
                // Built with the parameterless constructor, so its Id and Name are null and its
                // children are set directly.
                var categoryTreeRoot = new RevitCategory
                {
                    Children = children.ToList()
                };
                return Task.FromResult(ResultWrapper.CreateByBoolean(true, (ICategory) categoryTreeRoot));
            }
            catch (Exception e)
            {
                Error(e);
                return Task.FromResult(ResultWrapper.CreateByBoolean<ICategory>(false, null, e.ToString()));
            }
        }

        public Task<ResultWrapper<ProjectEntity>> GetCurrentProject()
        {
            try
            {
                // The null-conditional chain turns a missing UI application, UI document or
                // document into a failed result instead of an exception.
                var document = UIApp?.ActiveUIDocument?.Document;
                // A family document also yields null, so only a project document is converted.
                var project = document != null ? !document.IsFamilyDocument ? DocumentConverter.Convert(document) : null : null;
                return Task.FromResult(ResultWrapper<ProjectEntity>.CreateByBoolean(project != null, project));
            }
            catch (Exception e)
            {
                Error(e);
                return Task.FromResult(ResultWrapper<ProjectEntity>.CreateByBoolean(false, null));
            }
        }

        public Task<ResultWrapper<FavoriteContentRootEntity[]>> GetLocalContentRoots()
        {
            try
            {
                // A null dictionary from Revit gives a failed result with a null array.
                var localContentRoots = UIApp.Application.GetLibraryPaths()?
                    .Select(path => new FavoriteContentRootEntity
                    {
                        Alias = path.Key,
                        Path = path.Value
                    })
                    .ToArray();
                return Task.FromResult(ResultWrapper<FavoriteContentRootEntity[]>.CreateByBoolean(localContentRoots != null, localContentRoots));
            }
            catch (Exception e)
            {
                Error(e);
                return Task.FromResult(ResultWrapper<FavoriteContentRootEntity[]>.CreateByBoolean(false, null, e.Message));
            }
        }

        public Task<ResultWrapper<ProjectEntity[]>> GetOpenProjects(bool familyProjectIncluded = true)
        {
            try
            {
                var documents = DocumentsDictionary.Values;
                // Success depends on whether any document is stored, not on what survives the
                // filters. With only family documents open and familyProjectIncluded false, the
                // result is successful but empty. Linked documents and documents the converter
                // maps to null are always dropped.
                return Task.FromResult(ResultWrapper<ProjectEntity[]>.CreateByBoolean(documents.Count > 0,
                    documents.Where(document => familyProjectIncluded || !document.IsFamilyDocument)
                        .Where(document => !document.IsLinked)
                        .Select(document => DocumentConverter.Convert(document))
                        .Where(project => project != null)
                        .ToArray()));
            }
            catch (Exception e)
            {
                Error(e);
                return Task.FromResult(ResultWrapper<ProjectEntity[]>.CreateByBoolean(false, null));
            }
        }

        public Task<ResultWrapper<ProjectEntity>> GetProject(EntityId id)
        {
            try
            {
                Document document;
                DocumentsDictionary.TryGetValue(id.AsString(), out document);
                // For an unknown id, Convert is still called with a null document, so the
                // converter's handling of null decides between a failed result and the catch.
                return Task.FromResult(ResultWrapper<ProjectEntity>.CreateByBoolean(document != null, DocumentConverter.Convert(document)));
            }
            catch (Exception e)
            {
                Error(e);
                return Task.FromResult(ResultWrapper<ProjectEntity>.CreateByBoolean(false, null));
            }
        }

        /// <summary>
        /// Removes the root's alias from Revit's library paths; fails when the alias is not there.
        /// </summary>
        public Task<ResultWrapper> RemoveLocalContentRoot(FavoriteContentRootEntity root)
        {
            try
            {
                var paths = UIApp.Application.GetLibraryPaths();
                var removed = paths.Remove(root.Alias);
                // The paths are written back whether or not the alias was found.
                UIApp.Application.SetLibraryPaths(paths);
                return Task.FromResult(ResultWrapper.CreateByBoolean(removed));
            }
            catch (Exception e)
            {
                Error(e);
                return Task.FromResult(ResultWrapper.CreateByBoolean(false, e.Message));
            }
        }

        /// <summary>
        /// Raised when the active view moves to another document, and after a document that was
        /// active at closing time has closed.
        /// </summary>
        public event EventHandler ProjectChanged;

        /// <summary>
        /// Carries the string document id, raised after the document has left DocumentsDictionary.
        /// </summary>
        public event EventHandler<EntityId> ProjectClosed;

        /// <summary>
        /// Raised for both opened and newly created documents, carrying their string document id.
        /// </summary>
        public event EventHandler<EntityId> ProjectOpen;

        /// <summary>
        /// Documents already open before this call are never recorded, since only the handlers fill
        /// the dictionary. A second call would attach every handler again.
        /// </summary>
        public void Init()
        {
            UIApp.ViewActivated += UIApp_ViewActivated;
            UIApp.Application.DocumentClosing += ApplicationOnDocumentClosing;
            UIApp.Application.DocumentClosed += Application_DocumentClosed;
            UIApp.Application.DocumentOpened += Application_DocumentOpened;
            UIApp.Application.DocumentCreated += Application_DocumentCreated;
        }

        private void Application_DocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            try
            {
                Tuple<bool, string> documentTuple;
                if (DocumentClosing.TryGetValue(e.DocumentId, out documentTuple))
                {
                    // Removed first, so a listener reading the open projects no longer finds it.
                    Document document;
                    DocumentsDictionary.TryRemove(documentTuple.Item2, out document);
                    OnProjectClosed(new EntityId(documentTuple.Item2));
                    // Item1 is whether the document was active when closing began. Only then does
                    // ProjectChanged follow ProjectClosed.
                    if (documentTuple.Item1)
                    {
                        OnProjectChanged();
                    }
                }
            }
            catch (Exception exp)
            {
                // Unlike the other handlers, a failure here is written to the console and rethrown
                // into Revit's event dispatch.
                Console.WriteLine(exp);
                throw;
            }
        }

        private void Application_DocumentCreated(object sender, DocumentCreatedEventArgs e)
        {
            var docId = e.Document.DocumentId();
            // AddOrUpdate replaces any entry with the same id, so a document seen again keeps one
            // entry pointing at the latest Document object.
            DocumentsDictionary.AddOrUpdate(docId, key => e.Document, (key, value) => e.Document);
            OnProjectOpened(new EntityId(docId));
        }

        private void Application_DocumentOpened(object sender, DocumentOpenedEventArgs e)
        {
            var docId = e.Document.DocumentId();
            DocumentsDictionary.AddOrUpdate(docId, key => e.Document, (key, value) => e.Document);
            OnProjectOpened(new EntityId(docId));
        }

        private void ApplicationOnDocumentClosing(object sender, DocumentClosingEventArgs e)
        {
            try
            {
                var id = e.Document.DocumentId();
                // Any failure here is logged and the document is left unrecorded, so no closed
                // event follows.
                var isCurrent = id == UIApp.ActiveUIDocument?.Document.DocumentId();
                // isCurrent compares string ids; with no active UI document the right side is null
                // and the value is false. The entry is keyed by the integer e.DocumentId and
                // replaces any earlier one for that integer.
                DocumentClosing.AddOrUpdate(e.DocumentId, key => new Tuple<bool, string>(isCurrent, id), (key, v) => new Tuple<bool, string>(isCurrent, id));
            }
            catch (Exception exc)
            {
                Error(exc);
            }
        }

        /// <summary>
        /// Each raiser catches and logs exceptions thrown by subscribers, so they do not escape
        /// into the Revit event. Subscribers after a throwing one are skipped, because the delegate
        /// invocation stops at the exception.
        /// </summary>
        private void OnProjectChanged()
        {
            try
            {
                ProjectChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception exc)
            {
                Error(exc);
            }
        }

        private void OnProjectClosed(EntityId projectId)
        {
            try
            {
                ProjectClosed?.Invoke(this, projectId);
            }
            catch (Exception exc)
            {
                Error(exc);
            }
        }

        private void OnProjectOpened(EntityId projectId)
        {
            try
            {
                ProjectOpen?.Invoke(this, projectId);
            }
            catch (Exception exc)
            {
                Error(exc);
            }
        }

        private void UIApp_ViewActivated(object sender, ViewActivatedEventArgs e)
        {
            try
            {
                // A null view gives a null id on its side, so opening the first view or moving to
                // another document raises ProjectChanged. Switching between views of the same
                // document raises nothing.
                if (e.CurrentActiveView?.Document.DocumentId() != e.PreviousActiveView?.Document.DocumentId())
                {
                    OnProjectChanged();
                }
            }
            catch (Exception exc)
            {
                Error(exc);
            }
        }

        /// <summary>
        /// An ICategory node that wraps a Revit Category and builds its children on demand from
        /// SubCategories. Depth drops by one at each level, and every child points at its parent
        /// through ParentId.
        /// </summary>
        private class RevitCategory : ICategory
        {
            private List<ICategory> _children;

            private EntityId _id;

            public RevitCategory()
            {
            }

            public RevitCategory(Category category, int depth)
            {
                Category = category;
                Depth = depth;
            }

            public List<ICategory> Children
            {
                // Built on first read and then kept. A set replaces it, as the tree root does.
                get { return _children ?? (_children = GetChildren()); }
                set { _children = value; }
            }

            public long FilteredCount { get; set; }

            public EntityId Id
            {
                // Cached after the first read. Without a Category the result is null, and it is
                // recomputed on each read because the cache stays null.
                get { return _id ?? (_id = Category != null ? new EntityId(Category.Id.IntegerValue) : null); }
            }

            public string Name
            {
                get { return Category?.Name; }
                // Writes are ignored, so the name always comes from the wrapped Category.
                set { }
            }

            public EntityId ParentId { get; set; }

            public string[] Subjects { get; set; }

            public long TotalCount { get; set; }

            private Category Category { get; }

            private int Depth { get; }

            private List<ICategory> GetChildren()
            {
                // Depth counts levels including this node, so depth 1 ends here with an empty
                // list. If SubCategories is null the result is null, and the Children cache then
                // rebuilds it on the next read.
                if (Depth > 1)
                {
                    return Category.SubCategories?.OfType<Category>().Select(category => new RevitCategory(category, Depth - 1)
                    {
                        ParentId = Id
                    }).Cast<ICategory>().ToList();
                }
                return new List<ICategory>();
            }
        }
    }
}
