/*
 * Tracks the recently used families of the active Revit document and answers queries over them.
 * GetContents filters and pages the per-document list held by the base class. GetContent and
 * RemoveContent resolve an entity back to a Family in the active document. CreateItem stamps each
 * family newly added to a document with the current time. RemoveContent hands its work to an
 * external event, and its result comes from that event's callback. Changes are not tracked while a
 * CAD command runs, and list changes are announced through RecentContentChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Recent;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Goujianwu.Revit.Interfaces;
using Braletor.Galrovio.Revit.Interfaces;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.EventHandlers;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.IoC.Attributes;
using Braletor.Goujianwu.Tools.Threading;

namespace Braletor.RalreNix.Services
{
    [ServiceImplementation(typeof(IRecentContentService))]
    internal class RecentContentService : RevitContentService<RecentContentEntity, DateTime>, IRecentContentService
    {
        /// <summary>
        /// These collaborators are resolved from the container on first access and then cached in
        /// their fields.
        /// </summary>
        private ICADCommandObserver _cadCommandObserver;

        private IExternalEventService _externalEventService;

        private IFamilyTaskService _familyTaskService;
        private ICADCommandObserver CADCommandObserver => _cadCommandObserver ?? (_cadCommandObserver = Container.GetService<ICADCommandObserver>());

        private IExternalEventService ExternalEventService => _externalEventService ?? (_externalEventService = Container.GetService<IExternalEventService>());

        private IFamilyTaskService FamilyTaskService => _familyTaskService ?? (_familyTaskService = Container.GetService<IFamilyTaskService>());

        /// <summary>
        /// Yields null without any document lookup when the id does not wrap an ElementId, and also
        /// yields null when the element in the active document is not a Family. Otherwise it
        /// returns a fresh conversion of the Family, not the cached list entry.
        /// </summary>
        public Task<RecentContentEntity> GetContent(EntityId id)
        {
            ElementId elementId;
            if ((object)(elementId = (id.Value as ElementId)) != null)
            {
                Family element;
                if ((object)(element = (UIApp.ActiveUIDocument.Document.GetElement(elementId) as Family)) != null)
                {
                    return Task.FromResult(Converter.Convert(element));
                }
            }
            return System.Threading.Tasks.Task.FromResult<RecentContentEntity>(null);
        }

        public Task<RecentContentEntityCollection> GetContents(ListRecentContentCriteriaEntity criteria)
        {
            try
            {
                // Items is null when there is no active document or its list has not been built
                // yet, so callers get a null result rather than an empty collection.
                if (Items == null)
                {
                    return System.Threading.Tasks.Task.FromResult<RecentContentEntityCollection>(null);
                }
                // Entries older than Constants.StartTime are dropped first. ToList takes a
                // snapshot, so the later filters do not enumerate the live list, which
                // DocumentChanged handling edits.
                IEnumerable<RecentContentEntity> source = (from item in Items
                                                           where item.LastAccessTime >= Constants.StartTime
                                                           select item).ToList().AsEnumerable();
                // With no CategoryId in the criteria, entries of every category pass.
                if (criteria.CategoryId.HasValue)
                {
                    source = from recent in source
                             where ((LoadedContentEntity)recent).CategoryId.AsInt32() == criteria.CategoryId
                             select recent;
                }
                if (!string.IsNullOrWhiteSpace(criteria.Keyword))
                {
                    // Each space-separated word becomes a lookahead, so a name matches when it
                    // contains every word in any order. For example, "wall door" gives
                    // .*(?=.*wall)(?=.*door).*, which matches "single wall door" but not "single
                    // door". Matching is case-sensitive, Regex.Escape keeps characters such as "."
                    // literal, and repeated spaces yield empty lookaheads that always succeed.
                    string regex = ".*" + string.Join("", from word in criteria.Keyword.Split(' ') select "(?=.*" + Regex.Escape(word) + ")") + ".*";
                    source = from recent in source
                             where Regex.IsMatch(((BaseEntity)recent).Name, regex)
                             select recent;
                }
                // Both ends of the time window are inclusive.
                source = from recent in source
                         where recent.LastAccessTime <= criteria.EndTime && recent.LastAccessTime >= criteria.StarTime
                         select recent;
                // Skip and Take run before the sort, so the page is cut from the list's current
                // order, and only that page is then ordered newest first. With Offset 20 and Count
                // 10, the result is the 21st to 30th filtered entries, re-sorted.
                source = source.Skip(criteria.Offset).Take(criteria.Count).OrderByDescending(recent => recent.LastAccessTime);
                return Task.FromResult(new RecentContentEntityCollection(source.ToList()));
            }
            catch (Exception exception)
            {
                // Any failure is logged through Error and reported as a null result instead of
                // being thrown.
                Error(exception);
                return Task.FromResult<RecentContentEntityCollection>(null);
            }
        }

        /// <summary>
        /// Raised from OnContentChanged each time the base class reports that a document's list
        /// changed.
        /// </summary>
        public event EventHandler RecentContentChanged;

        public async Task<bool> RemoveContent(RecentContentEntity recentContent)
        {
            try
            {
                Family family;
                ElementId elementId;
                // A null entity, a null Id or a value that is not an ElementId returns false
                // without queuing anything, and so does an element that is not a Family.
                if ((object)(elementId = ((BaseEntity)recentContent)?.Id?.Value as ElementId) != null)
                {
                    Family element;
                    family = (element = (UIApp.ActiveUIDocument.Document.GetElement(elementId) as Family));
                    if ((object)element != null)
                    {
                        return await TaskCreator.Run<bool>(delegate (TaskCompletionSource<bool> taskCompletionSource)
                        {
                            // The removal task is queued before RemoveRecentFamilyEventHandler is
                            // raised. The callback below is what settles taskCompletionSource.
                            FamilyTaskService.AddTask(new RemoveRecentFamilyTask(family));
                            ExternalEventService.Raise<RemoveRecentFamilyEventHandler, Action<bool>>(delegate (bool result)
                            {
                                // On success, the family is converted again to read its current
                                // LastAccessTime. The matching cached entry keeps its place in the
                                // list but takes that time, and Update also raises the change
                                // event.
                                if (result)
                                {
                                    try
                                    {
                                        RecentContentEntity removedContent = Converter.Convert(family);
                                        Update(family.Document, delegate (RevitContentService<RecentContentEntity, DateTime>.ContentCollection collection)
                                        {
                                            RecentContentEntity recentContentEntity;
                                            if ((object)(recentContentEntity = (from content in collection
                                                                                where ((BaseEntity)content).Id == ((BaseEntity)removedContent).Id
                                                                                select content).FirstOrDefault()) != null)
                                            {
                                                recentContentEntity.LastAccessTime = removedContent.LastAccessTime;
                                            }
                                        });
                                        taskCompletionSource.TrySetResult(result: true);
                                        return;
                                    }
                                    catch (Exception exception)
                                    {
                                        Error(exception);
                                    }
                                }
                                // Reached when the handler reports failure or when the cache
                                // update throws.
                                taskCompletionSource.TrySetResult(result: false);
                            });
                        }).ConfigureAwait(continueOnCapturedContext: false);
                    }
                }
                return false;
            }
            catch (Exception exception2)
            {
                Error(exception2);
                return false;
            }
        }

        /// <summary>
        /// Builds the entry for a family just added to a document. It takes the current time as the
        /// last access time and uses the family's name. Its category id wraps null when the family
        /// has no category.
        /// </summary>
        protected override RecentContentEntity CreateItem(Family family)
        {
            RecentContentEntity recentContentEntity = new RecentContentEntity(new EntityId(family.Id))
            {
                LastAccessTime = DateTime.Now,
                Name = family.Name
            };
            RecentContentEntity recentContentEntity2 = recentContentEntity;
            Category category;
            int? value;
            if ((object)(category = family.GetCategory()) == null)
            {
                int? num = null;
                value = num;
            }
            else
            {
                value = category.Id.IntegerValue;
            }
            ((LoadedContentEntity)recentContentEntity2).CategoryId = new EntityId(value);
            return recentContentEntity;
        }

        /// <summary>
        /// Subscriber exceptions are logged, so they do not escape into the base class's document
        /// event handlers or into Update.
        /// </summary>
        protected override void OnContentChanged()
        {
            try
            {
                this.RecentContentChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception exception)
            {
                Error(exception);
            }
        }

        /// <summary>
        /// While any CAD command is running, the base class skips DocumentChanged processing, so
        /// elements added by those changes are not picked up from that event.
        /// </summary>
        protected override bool ShouldIgnoreChanges()
        {
            return CADCommandObserver.IsAnyCommandRunning();
        }
    }
}
