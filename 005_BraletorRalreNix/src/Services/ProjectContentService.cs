/*
 * Serves a Revit project's loadable families to the rest of the application: a category tree of
 * the families, filtered and paged lists of them or of their names, single contents, and loading,
 * renaming and saving a family. The tree, list and single-content queries all go through
 * RetrieveDocument, which asks the Revit info service for the project, turns its data back into a
 * Revit Document and hands it to a handler; when the project is not found or anything throws, the
 * answer is null. The changing operations convert the content back to a Family, queue a family
 * task and raise a Revit external event, and the handler's callback supplies their result.
 * Services are resolved from the container on first use and cached in fields. When a placing
 * monitor is available, each family symbol it reports being placed is re-raised as
 * ContentPlacingIntoProject with its project and content converted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Galrovio.Revit.Interfaces;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.EventHandlers;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.Threading;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.RalreNix.Services
{
    /// <summary>
    /// Each operation that reaches Revit logs a failure through Error and answers false or null
    /// instead of throwing.
    /// </summary>
    internal class ProjectContentService : LogObject, IProjectContentService
    {
        #region Constructors

        /// <summary>
        /// Subscribes only when the container supplies a monitor; the getter turns a resolution
        /// failure into null, so the service is still built without one.
        /// </summary>
        public ProjectContentService()
        {
            if (FamilyPlacingMonitorService != null)
                FamilyPlacingMonitorService.FamilySymbolPlacingIntoDocument +=
                    FamilyPlacingMonitorServiceOnFamilySymbolPlacingIntoDocument;
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Raised with the project id after a successful rename; exceptions from listeners are
        /// logged, not passed on.
        /// </summary>
        public event EventHandler<EntityId> ContentChanged;
        /// <summary>
        /// Raised when a family symbol is being placed into a document, carrying the converted
        /// project, the content and the symbol's id.
        /// </summary>
        public event EventHandler<ProjectContentPlacingIntoProjectEventArgs> ContentPlacingIntoProject;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Each family contributes the category that GetRootCategory gives for its family category,
        /// or null when it has none. Depth caps how far children are kept: with depth 2 the root
        /// (0) keeps its category nodes (1), each of those lists its Revit subcategories (2), and
        /// those list nothing. With a null depth every depth test is false, so the category nodes
        /// are dropped and only the annotation group, added through the getter, is left under the
        /// root.
        /// </summary>
        public Task<ICategory> AggregateCategoryTree(EntityId projectId, int? depth)
        {
            return RetrieveDocument(projectId,
                document =>
                {
                    // Distinct with this comparer merges categories of the same type and id, and
                    // keeps a single null for all families without a category.
                    var comparer = new CategoryEqualityComparer();
                    var categories =
                        new FilteredElementCollector(document)
                            .OfClass(typeof(Family))
                            .Cast<Family>()
                            .Select(family => family.GetFamilyCategory()?.GetRootCategory())
                            .Distinct(comparer)
                            .ToList();
                    // The null-safe test keeps a null category out of the annotation group;
                    // annotation categories are shown only under that group.
                    var annotationCategories = categories.Where(category => category?.IsAnnotation() ==
                                                                            true).ToList();
                    // The rest are ordered by name, a null category sorting as an empty name and
                    // so first, and each becomes a depth-1 node; a null one becomes the
                    // uncategorized node.
                    var children = categories
                        .Except(annotationCategories, comparer)
                        .OrderBy(category => category?.Name ?? string.Empty)
                        .Select(category => new FamilyCategoryEntity(category, 1, depth))
                        .Cast<ICategory>();
                    // The root has a string id and no Revit category; its Children setter stores
                    // the list only when depth allows and sets each child's ParentId to the root's
                    // id.
                    var ret = new FamilyCategoryEntity(new EntityId("根目录"), 0, depth)
                        {
                            Name = "全部",
                            Children = children.ToList()
                        };
                    // The group is appended through the Children getter, which skips the setter's
                    // depth test and ParentId assignment, so ParentId is set here. Its members are
                    // depth-2 nodes, which its own setter keeps only when depth is at least 2.
                    if (annotationCategories.Any())
                        ret.Children.Add(new FamilyCategoryEntity(new EntityId("注释符号"), 1, depth)
                            {
                                Name = "注释符号",
                                Children = annotationCategories.Select(category => new FamilyCategoryEntity(category, 2, depth))
                            .Cast<ICategory>().ToList(),
                                ParentId = ret.Id
                            });
                    return Task.FromResult<ICategory>(ret);
                },
                () => Task.FromResult<ICategory>(null));
        }

        /// <summary>
        /// A null content cannot be saved; otherwise its CanEdit flag decides, and no document is
        /// looked up.
        /// </summary>
        public Task<bool> CanSave(ProjectContentEntity content)
        {
            return (content == null) ? Task.FromResult(false) : Task.FromResult(content.CanEdit);
        }

        /// <summary>
        /// Only an id holding an ElementId is looked up; any other value yields null. The element
        /// is cast with as, so an element that is not a Family reaches the converter as null.
        /// </summary>
        public Task<ProjectContentEntity> GetContent(EntityId projectId, EntityId contentId)
        {
            return RetrieveDocument(projectId, async document =>
                {
                    switch (contentId.Value)
                    {
                        case ElementId id:
                            return await ContentAsyncConverter.ConvertAsync(document.GetElement(id) as Family);
                        default:
                            return null;
                    }
                },
                () => Task.FromResult<ProjectContentEntity>(null));
        }

        /// <summary>
        /// The names of the project's families the criteria let through (category, keyword, page),
        /// e.g. to check a new name against them; null when the project is not open.
        /// </summary>
        public Task<IEnumerable<string>> GetContentNames(EntityId projectId, ListProjectContentCriteriaEntity criteria)
        {
            // The names in collector order: no thumbnail is looked at, so a page of names may hold
            // other families than the same page of contents.
            return ListFamilies<IEnumerable<string>>(projectId, criteria, false,
                (families, totalCount) => Task.FromResult<IEnumerable<string>>(families.Select(family => family.Name).ToList()));
        }

        /// <summary>
        /// One page of contents, families with a thumbnail first, paired with the count of all
        /// matches before paging.
        /// </summary>
        public Task<ProjectContentEntityCollection> GetContents(EntityId projectId, ListProjectContentCriteriaEntity criteria)
        {
            return ListFamilies(projectId, criteria, true, async (families, totalCount) =>
                {
                    // The families are converted concurrently; Task.WhenAll returns results in
                    // task order, so the page order is kept.
                    var tasks = families.Select(family => ContentAsyncConverter.ConvertAsync(family)).ToList();

                    return new ProjectContentEntityCollection(
                        (await Task.WhenAll(tasks)).ToList(),
                        totalCount);
                });
        }

        /// <summary>
        /// The project's families the criteria let through (category, keyword, page), those with a
        /// thumbnail first when asked, handed with their total count before paging to the maker of
        /// the result; null when the project is not open.
        /// </summary>
        private Task<T> ListFamilies<T>(EntityId projectId, ListProjectContentCriteriaEntity criteria, bool thumbnailsFirst,
            Func<List<Family>, int, Task<T>> result) where T : class
        {
            return RetrieveDocument(projectId, async document =>
                {
                    // The thumbnail size asked of the provider when ordering by thumbnail.
                    var size = new System.Windows.Size(100, 100);
                    var families =
                        new FilteredElementCollector(document)
                            .OfClass(typeof(Family))
                            .Cast<Family>();

                    // A null CategoryId, or a value neither int nor string, applies no category
                    // filter. An integer id filters by family category id: Exact wants that id,
                    // Recursive also takes families whose category IsSubCategoryOf it. An unknown
                    // mode throws, which RetrieveDocument logs and answers with null.
                    if (criteria.CategoryId?.Value is int targetCategoryIdIntegerValue)
                    {
                        families = families.Where(family =>
                        {
                            var id = family.GetFamilyCategory()?.Id?.IntegerValue;
                            switch (criteria.CategoryCriteriaMode)
                            {
                                case CategoryCriteriaMode.Exact:
                                    return id == targetCategoryIdIntegerValue;
                                case CategoryCriteriaMode.Recursive:
                                    return (id == targetCategoryIdIntegerValue) ||
                                           family.GetFamilyCategory().IsSubCategoryOf(targetCategoryIdIntegerValue);
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }
                        });
                    }
                    else if (criteria.CategoryId?.Value is string strId)
                    {
                        // String ids are the tree's own nodes. In Exact mode each of the three
                        // matches nothing; in Recursive mode the annotation group takes families
                        // with an annotation category, the uncategorized node those with no family
                        // category, and the root every family. Any other string leaves the list
                        // unfiltered.
                        switch (strId)
                        {
                            case "注释符号":
                                switch (criteria.CategoryCriteriaMode)
                                {
                                    case CategoryCriteriaMode.Exact:
                                        families = new List<Family>();
                                        break;
                                    case CategoryCriteriaMode.Recursive:
                                        families = families.Where(family =>
                                        {
                                            var category = family.GetFamilyCategory();
                                            return (category != null) && category.IsAnnotation();
                                        });
                                        break;
                                    default:
                                        throw new ArgumentOutOfRangeException();
                                }
                                break;
                            case "未分类":
                                switch (criteria.CategoryCriteriaMode)
                                {
                                    case CategoryCriteriaMode.Exact:
                                        families = new List<Family>();
                                        break;
                                    case CategoryCriteriaMode.Recursive:
                                        // The uncategorized filter tests GetFamilyCategory, as the
                                        // category tree does.
                                        families = families.Where(family => family.GetFamilyCategory() == null);
                                        break;
                                    default:
                                        throw new ArgumentOutOfRangeException();
                                }
                                break;
                            case "根目录":
                                switch (criteria.CategoryCriteriaMode)
                                {
                                    case CategoryCriteriaMode.Exact:
                                        families = new List<Family>();
                                        break;
                                    case CategoryCriteriaMode.Recursive:
                                        break;
                                    default:
                                        throw new ArgumentOutOfRangeException();
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    // OrderBy is stable, so families with a thumbnail at this size come first and
                    // each group keeps collector order. It runs before the keyword filter, so
                    // HasThumbnail is asked of every family the category filter let through.
                    if (thumbnailsFirst) families = families.OrderBy(family => FamilyThumbnailProvider.HasThumbnail(family, size) ? 0 : 1);

                    if (!string.IsNullOrWhiteSpace(criteria.Keyword))
                    {
                        // Each space-separated word becomes an escaped lookahead, so a name
                        // matches when it contains every word in any order, case-sensitively. For
                        // keyword "door 900" the pattern is .*(?=.*door)(?=.*900).*, which matches
                        // "900 door single" but not "Door 900".
                        var regex = ".*" + string.Join("",
                                         criteria.Keyword.Split(' ')
                                             .Select(word => "(?=.*" + Regex.Escape(word) + ")")) + ".*";
                        families = families.Where(recent =>
                            Regex.IsMatch(recent.Name, regex));
                    }

                    // The matches are materialized once so count and page come from the same list:
                    // for 25 matches with Offset 20 and Count 10 the maker gets 5 families and
                    // totalCount 25.
                    var familiesList = families.ToList();
                    var totalCount = familiesList.Count;
                    families =
                        familiesList.Skip(criteria.Offset).Take(criteria.Count)
                            .ToList();
                    return await result(families.ToList(), totalCount);
                },
                () => Task.FromResult<T>(null));
        }

        /// <summary>
        /// Copies the family behind content into the target project through the copy event. A
        /// failed project lookup, or a content that does not convert back to a Family, answers
        /// false without queueing anything. Unlike a rename, no ContentChanged is raised.
        /// </summary>
        public async Task<bool> LoadContent(ProjectContentEntity content, EntityId targetProjectId)
        {
            try
            {
                var response = await RevitInfoService.GetProject(targetProjectId);
                if (response.Result == Result.Succeed)
                {
                    var targetDocument = ProjectConverter.ConvertBack(response.Data);
                    var revitContent = await ContentAsyncConverter.ConvertBackAsync(content);
                    if (revitContent is Family family)
                    {
                        // The CopyFamilyTask is queued and the copy event raised; the callback
                        // completes tcs with true when a family comes back, and TrySetResult
                        // ignores any later call.
                        return await TaskCreator.Run<bool>(tcs =>
                        {
                            FamilyTaskService.AddTask(new CopyFamilyTask(family, targetDocument));
                            ExternalEventService.Raise<CopyFamilyToDocumentEventHandler, Action<Family>>(
                                f => tcs.TrySetResult(f != null));
                        });
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                Error(e);
                return false;
            }
        }

        /// <summary>
        /// Renames the family in Revit's API context through the rename event; the project's
        /// contents are reported changed once the rename succeeded.
        /// </summary>
        public async Task<bool> RenameContent(ProjectContentEntity content, string name)
        {
            try
            {
                // A content that does not convert back to a Family answers false.
                if (await ContentAsyncConverter.ConvertBackAsync(content) is Family family)
                {
                    var renamed = await TaskCreator.Run<bool>(tcs =>
                    {
                        // The rename task names the family by its document and id; the callback
                        // passes on the handler's success flag.
                        FamilyTaskService.AddTask(new FamilyRenameTask(family.Document, family.Id, name));
                        ExternalEventService.Raise<RenameFamilyEventHandler, Action<bool>>(result => tcs.TrySetResult(result));
                    });
                    // Listeners hear of the change only on success, keyed by the content's
                    // ProjectId.
                    if (renamed) OnContentChanged(content.ProjectId);
                    return renamed;
                }
                return false;
            }
            catch (Exception e)
            {
                Error(e);
                return false;
            }
        }

        public async Task<bool> SaveContent(ProjectContentEntity content, string filePath)
        {
            try
            {
                var revitContent = await ContentAsyncConverter.ConvertBackAsync(content);
                // Only an editable Family is saved; anything else answers false without queueing a
                // save task, and the callback's flag is the result.
                if (revitContent is Family family && family.IsEditable)
                    return await TaskCreator.Run<bool>(tcs =>
                    {
                        FamilyTaskService.AddTask(new SaveFamilyTask(family, filePath));
                        ExternalEventService.Raise<SaveFamilyEventHandler, Action<bool>>(result => tcs.TrySetResult(result));
                    });
                return false;
            }
            catch (Exception e)
            {
                Error(e);
                return false;
            }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Each service field is filled on first use by its property below and reused afterwards.
        /// </summary>
        private IAsyncConverter<Family, ProjectContentEntity> _contentAsyncConverter;

        private IConverter<Document, ProjectEntity> _converter;

        private IExternalEventService _externalEventService;

        private IFamilyPlacingMonitorService _familyPlacingMonitorService;

        private IFamilyTaskService _familyTaskService;

        private IImageSourceProvider<Family> _familyThumbnailProvider;

        private IRevitInfoService _revitInfoService;

        #endregion

        #region Private Properties

        private IAsyncConverter<Family, ProjectContentEntity> ContentAsyncConverter =>
            _contentAsyncConverter ?? (_contentAsyncConverter = Container.GetService<IAsyncConverter<Family, ProjectContentEntity>>());

        private IExternalEventService ExternalEventService =>
            _externalEventService ?? (_externalEventService = Container.GetService<IExternalEventService>());

        private IFamilyPlacingMonitorService FamilyPlacingMonitorService
        {
            get
            {
                // A failed resolution is swallowed and left as null, so each later get asks the
                // container again while the monitor is missing.
                if (_familyPlacingMonitorService == null)
                    try
                    {
                        _familyPlacingMonitorService = Container.GetService<IFamilyPlacingMonitorService>();
                    }
                    catch
                    {
                        _familyPlacingMonitorService = null;
                    }
                return _familyPlacingMonitorService;
            }
        }

        private IFamilyTaskService FamilyTaskService =>
            _familyTaskService ?? (_familyTaskService = Container.GetService<IFamilyTaskService>());

        private IImageSourceProvider<Family> FamilyThumbnailProvider =>
            _familyThumbnailProvider ?? (_familyThumbnailProvider = Container.GetService<IImageSourceProvider<Family>>());

        private IConverter<Document, ProjectEntity> ProjectConverter => _converter ??
                                                                        (_converter = Container.GetService<IConverter<Document, ProjectEntity>>());

        private IRevitInfoService RevitInfoService =>
            _revitInfoService ?? (_revitInfoService = Container.GetService<IRevitInfoService>());

        #endregion

        #region Private Methods

        private void FamilyPlacingMonitorServiceOnFamilySymbolPlacingIntoDocument(object sender, FamilySymbol e)
        {
            OnFamilySymbolPlacingIntoProject(e);
        }

        /// <summary>
        /// Listener exceptions are logged here, so a successful rename still reports true.
        /// </summary>
        private void OnContentChanged(EntityId projectId)
        {
            try
            {
                ContentChanged?.Invoke(this, projectId);
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        /// <summary>
        /// As an async void method it may return to the monitor before conversion finishes; nothing
        /// awaits it, so every failure, a listener's included, is logged here.
        /// </summary>
        private async void OnFamilySymbolPlacingIntoProject(FamilySymbol symbol)
        {
            try
            {
                var project = ProjectConverter.Convert(symbol.Document);
                var content = await ContentAsyncConverter.ConvertAsync(symbol.Family);
                // The symbol's own id travels in the args beside the content converted from its
                // Family.
                ContentPlacingIntoProject?.Invoke(this, new ProjectContentPlacingIntoProjectEventArgs(project, content,
                                                          new EntityId(symbol.Id)));
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        /// <summary>
        /// A successful project lookup hands the converted Document to handler, any other result
        /// runs defaultHandler, and an exception from the lookup, the conversion or either handler
        /// is logged and answered with null. The class constraint is what lets the catch return
        /// null.
        /// </summary>
        private async Task<T> RetrieveDocument<T>(EntityId projectId, Func<Document, Task<T>> handler,
            Func<Task<T>> defaultHandler) where T : class
        {
            try
            {
                var response = await RevitInfoService.GetProject(projectId);
                if (response.Result == Result.Succeed)
                {
                    var document = ProjectConverter.ConvertBack(response.Data);
                    return await handler(document);
                }
                return await defaultHandler();
            }
            catch (Exception e)
            {
                Error(e);
                return null;
            }
        }

        #endregion

        #region Nested type: CategoryEqualityComparer

        /// <summary>
        /// Two nulls or the same instance are equal, a null never equals a non-null, and otherwise
        /// runtime type and Id decide. Revit's ElementId compares by value, so separate Category
        /// objects for one category are merged.
        /// </summary>
        private class CategoryEqualityComparer : IEqualityComparer<Category>
        {
            #region Public Methods and Operators

            public bool Equals(Category x, Category y)
            {
                if (ReferenceEquals(x, y))
                    return true;
                if (null == x)
                    return false;
                if (null == y)
                    return false;
                if (x.GetType() != y.GetType())
                    return false;
                return Equals(x.Id, y.Id);
            }

            public int GetHashCode(Category obj)
            {
                // Hashing by Id alone agrees with Equals, since equal categories always share an
                // Id.
                return (obj.Id != null) ? obj.Id.GetHashCode() : 0;
            }

            #endregion
        }

        #endregion

        #region Nested type: FamilyCategoryEntity

        /// <summary>
        /// A node of the category tree holding its Revit category, its depth from the root and the
        /// depth limit; children come from the category's subcategories on first read unless set.
        /// </summary>
        private class FamilyCategoryEntity : ICategory
        {
            #region Constructors

            /// <summary>
            /// Used for the root and the annotation group: a string id, no Revit category, and a
            /// Name the caller sets.
            /// </summary>
            public FamilyCategoryEntity(EntityId id, int depth, int? maxDepth)
            {
                Category = null;
                Id = id;
                Depth = depth;
                MaxDepth = maxDepth;
            }

            public FamilyCategoryEntity(Category category, int depth, int? maxDepth)
            {
                Category = category;
                // A null category becomes the uncategorized node, with the same string as id and
                // name, which ListFamilies recognises as a filter.
                Id = (category != null) ? new EntityId(category.Id.IntegerValue) : new EntityId("未分类");
                Depth = depth;
                MaxDepth = maxDepth;
                Name = (category != null) ? category.Name : "未分类";
            }

            #endregion

            #region Public Properties

            /// <summary>
            /// The getter fills an unset list from GetChildren and caches it; when GetChildren
            /// gives null nothing is cached and it runs again on the next get.
            /// </summary>
            public List<ICategory> Children
            {
                get { return _children ?? (_children = GetChildren()); }
                set
                {
                    // Children are kept only while Depth <= MaxDepth - 1: with MaxDepth 2, depths
                    // 0 and 1 keep children and depth 2 does not. A null MaxDepth makes the test
                    // false, so the value is dropped.
                    if (Depth <= (MaxDepth - 1))
                    {
                        _children = value;
                        // Each child's ParentId is pointed at this node; a null value is stored,
                        // and the getter then builds children again.
                        _children?.ForEach(child => child.ParentId = Id);
                    }
                }
            }

            public long FilteredCount { get; set; }
            public EntityId Id { get; }
            public string Name { get; set; }
            public EntityId ParentId { get; set; }
            public string[] Subjects { get; set; }
            public long TotalCount { get; set; }

            #endregion

            #region Private Properties

            private Category Category { get; }

            private int Depth { get; }

            private int? MaxDepth { get; }

            #endregion

            #region Private Fields

            private List<ICategory> _children;

            #endregion

            #region Private Methods

            private List<ICategory> GetChildren()
            {
                // Within the limit the children are the category's subcategories at Depth + 1,
                // each pointing back to this node, and a node without a Revit category gives null.
                // Past the limit the list is empty.
                return (Depth <= (MaxDepth - 1))
                           ? Category?.SubCategories?.OfType<Category>()
                                 .Select(category => new FamilyCategoryEntity(category, Depth + 1, MaxDepth)
                                     {
                                         ParentId = Id
                                     }).Cast<ICategory>().ToList()
                           : new List<ICategory>();
            }

            #endregion
        }

        #endregion
    }
}
