/*
 * Places Revit families in the active document from three sources: content fetched by its space,
 * partition and content ids, a family file on disk, or a family already in the document. Each
 * public Apply queues a task object in the family task service and raises an external event whose
 * handler runs later. TaskCreator.Run hands the callback a TaskCompletionSource, and setting its
 * result from that callback resolves the awaiting caller. The file and loaded-family paths raise a
 * type-selection event before placing, while the content path asks the view service for the type
 * name up front. Every placement goes through PlaceFamily, and exceptions are passed to Error and
 * end in null.
 */
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Favorite;
using Braletor.Goujianwu.Core.Entities.Recent;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Galrovio.Revit.Interfaces;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.EventHandlers;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.OS;
using Braletor.Goujianwu.Tools.Threading;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Braletor.RalreNix.Services
{
    public class ContentApplyService : RevitService, IContentApplyService
    {
        private IExternalEventService _externalEventService;
        private IFamilyLoadingService _familyLoadingService;
        private IFamilyTaskService _familyTaskService;
        private IRfaService _rfaService;
        private IViewService _viewService;
        /// <summary>
        /// Each service is resolved from Container on its first read and kept in its backing field,
        /// so later reads reuse the same instance.
        /// </summary>
        private IExternalEventService ExternalEventService => _externalEventService ?? (_externalEventService = Container.GetService<IExternalEventService>());
        private IFamilyLoadingService FamilyLoadingService => _familyLoadingService ?? (_familyLoadingService = Container.GetService<IFamilyLoadingService>());
        private IFamilyTaskService FamilyTaskService => _familyTaskService ?? (_familyTaskService = Container.GetService<IFamilyTaskService>());
        private IRfaService RfaService => _rfaService ?? (_rfaService = Container.GetService<IRfaService>());
        private IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

        /// <summary>
        /// Returns null when the detail request does not succeed or when the chosen type name is
        /// null, empty or whitespace; otherwise it waits for the placing handler's callback.
        /// </summary>
        public async Task<ContentApplyData> Apply(EntityId spaceId, EntityId partitionId, EntityId contentId, string triggerRegion)
        {
            try
            {
                // A non-success result stops here, before any task is queued or any event is
                // raised.
                ResultWrapper<IDetailedContent> result = await RfaService.GetContentDetail(spaceId, partitionId, contentId, triggerRegion, "Placing");
                if (result.Result != Result.Success)
                    return null;
                string selectedFamilyTypeName;
                if (string.IsNullOrWhiteSpace(selectedFamilyTypeName = await ViewService.SelectFamilyType(result.Data, triggerRegion)))
                    return null;
                // FamilyTypeName is matched case-insensitively against the content's family types
                // and keeps the list's own spelling, so picking "type a" when the list holds "Type
                // A" stores "Type A"; with no match it stays null.
                FamilyPlacingTask placingData = new FamilyPlacingTask
                {
                    FamilyName = new FileName(result.Data.Name).Name,
                    FamilyFilePath = result.Data.ContentLocalPath,
                    Content = result.Data,
                    FamilyTypeName = result?.Data?.FamilyTypes?.FirstOrDefault((string name) =>
                            string.Equals(name, selectedFamilyTypeName, StringComparison.InvariantCultureIgnoreCase))
                };
                // The result is set only inside the placing callback, so the awaited task resolves
                // when placement reports back with the final family and type names.
                return await TaskCreator.Run<ContentApplyData>(delegate (TaskCompletionSource<ContentApplyData> tcs)
                {
                    PlaceFamily(placingData, delegate (FamilyPlacingTask task)
                    {
                        tcs.TrySetResult(new ContentApplyData
                        {
                            FamilyName = task.FamilyName,
                            FamilyTypeName = task.FamilyTypeName,
                            Content = (IContent)task.Content
                        });
                    });
                    // The main view is closed after the placing event is raised, while the other
                    // two overloads close it before raising their first event.
                    ViewService.CloseMainView();
                });
            }
            catch (Exception ex)
            {
                Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Forwards the content's space, partition and content ids to the id-based overload.
        /// </summary>
        public Task<ContentApplyData> Apply(IContent content, string triggerRegion)
        {
            return Apply(content.SpaceId, content.PartitionId, content.Id, triggerRegion);
        }

        /// <summary>
        /// Runs three steps in a chain: load the file, let the user pick a type, then place it.
        /// Each step is started from inside the previous step's callback, so they run in that
        /// order.
        /// </summary>
        public async Task<FileApplyData> Apply(FileInfo file)
        {
            try
            {
                // Queued loading tasks are cleared first, so this file's task is not left beside
                // tasks from earlier loads.
                FamilyTaskService.ClearTasks<FamilyLoadingTask>();
                FamilyLoadingTask familyLoadingTask = new FamilyLoadingTask
                {
                    FilePath = file.FullName
                };
                FamilyTaskService.AddTask(familyLoadingTask);
                ViewService.CloseMainView();
                return await TaskCreator.Run<FileApplyData>(delegate (TaskCompletionSource<FileApplyData> tcs)
                {
                    // The load callback receives the loaded Family, which becomes the basis of the
                    // type-selection task queued next.
                    ExternalEventService.Raise<LoadFamilyEventHandler, Action<Family>>(delegate (Family family)
                    {
                        FamilyTaskService.ClearTasks<SelectFamilyTypeTask>();
                        FamilyTaskService.AddTask(new SelectFamilyTypeTask
                        {
                            Family = family
                        });

                        ExternalEventService.Raise<SelectFamilyTypeEventHandler, Action<FamilySymbol>>(delegate (FamilySymbol familySymbol)
                        {
                            // A null symbol means no type was chosen, and the apply then ends
                            // with null.
                            if (familySymbol != null)
                            {
                                // The family and element ids come from the loaded family and the
                                // chosen symbol, so placement uses what is already in the
                                // document.
                                PlaceFamily(new FamilyPlacingTask
                                {
                                    FamilyName = familyLoadingTask.FileName.NameWithoutExtension,
                                    FamilyFilePath = file.FullName,
                                    FamilySymbolId = familySymbol.Id,
                                    FamilyId = family.Id,
                                    FamilyTypeName = familySymbol.Name
                                }, delegate (FamilyPlacingTask task)
                                {
                                    tcs.TrySetResult(new FileApplyData
                                    {
                                        OriginalFilePath = file.FullName,
                                        FamilyName = task.FamilyName,
                                        FamilyTypeName = task.FamilyTypeName
                                    });
                                });
                            }
                            else
                            {
                                tcs.TrySetResult(null);
                            }
                        });
                    });
                });
            }
            catch (Exception ex)
            {
                Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Places a family that is already in the active document. Returns null without raising any
        /// event unless the content's Id value is an ElementId that resolves to a Family there.
        /// </summary>
        public async Task<LoadedContentApplyData> Apply(LoadedContentEntity content)
        {
            try
            {
                if (content.Id.Value is ElementId id && UIApp.ActiveUIDocument.Document.GetElement(id) is Family family)
                {
                    ViewService.CloseMainView();
                    FamilyTaskService.ClearTasks<SelectFamilyTypeTask>();
                    FamilyTaskService.AddTask(new SelectFamilyTypeTask
                    {
                        Family = family
                    });
                    // Completes with null when no type is chosen; otherwise it completes when the
                    // placing callback fires.
                    return await TaskCreator.Run<LoadedContentApplyData>(delegate (TaskCompletionSource<LoadedContentApplyData> tcs)
                    {
                        ExternalEventService.Raise<SelectFamilyTypeEventHandler, Action<FamilySymbol>>(delegate (FamilySymbol familySymbol)
                        {
                            if (familySymbol != null)
                            {
                                PlaceFamily(new FamilyPlacingTask
                                {
                                    FamilyName = family.Name,
                                    FamilySymbolId = familySymbol.Id,
                                    FamilyId = family.Id,
                                    FamilyTypeName = familySymbol.Name
                                }, delegate (FamilyPlacingTask task)
                                {
                                    tcs.TrySetResult(new LoadedContentApplyData
                                    {
                                        Content = content,
                                        FamilyName = task.FamilyName,
                                        FamilyTypeName = task.FamilyTypeName
                                    });
                                });
                            }
                            else
                            {
                                tcs.TrySetResult(null);
                            }
                        });
                    });
                }
                return null;
            }
            catch (Exception ex)
            {
                Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Steps run in order: PrepareLoading sees the task first, then any queued placing tasks
        /// are replaced by this one, then the placing event is raised. The handler argument becomes
        /// the event's callback and is how each Apply learns the outcome.
        /// </summary>
        private void PlaceFamily(FamilyPlacingTask task, Action<FamilyPlacingTask> handler)
        {
            FamilyLoadingService.PrepareLoading(task);
            FamilyTaskService.ClearTasks<FamilyPlacingTask>();
            FamilyTaskService.AddTask(task);
            ExternalEventService.Raise<PlaceFamilySymbolEventHandler, Action<FamilyPlacingTask>>(handler);
        }
    }
}
