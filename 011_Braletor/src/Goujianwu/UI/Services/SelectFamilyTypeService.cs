/*
 * Tracks pending family-type selections in one static dictionary keyed by task id, shared by every
 * instance. SelectFamilyType registers a SelectionTask and returns its pending result.
 * GetFamilyName and GetFamilyTypes look a task up by id and return null for an unknown id.
 * OnFamilyTypeSelected removes the task and completes it with the chosen type, so a second call
 * for the same id does nothing.
 */
namespace Braletor.Goujianwu.UI.Services
{
    using Braletor.Goujianwu.Communication.Interfaces;
    using Braletor.Goujianwu.Core;
    using Braletor.Goujianwu.Tools.Logger;
    using Braletor.Goujianwu.UI.Interfaces;
    using System;
    using System.Collections.Concurrent;
    using System.Threading.Tasks;

    class SelectFamilyTypeService : LogObject, ISelectFamilyTypeIPCService, ISelectFamilyTypeService
    {
        /// <summary>
        /// The dictionary is static so that every instance sees the same pending tasks; Lazy
        /// creates it on first access.
        /// </summary>
        private static readonly Lazy<ConcurrentDictionary<string, SelectionTask>> Tasks = new Lazy<ConcurrentDictionary<string, SelectionTask>>(() => new ConcurrentDictionary<string, SelectionTask>());
        public string GetFamilyName(string id)
        {
            try
            {
                SelectionTask task;
                return (Tasks.Value.TryGetValue(id, out task) ? task.FamilyName : null);
            } catch (Exception ex)
            {
                Error(ex);
                return null;
            }
        }

        public string[] GetFamilyTypes(string id)
        {
            try
            {
                SelectionTask task;
                return (Tasks.Value.TryGetValue(id, out task) ? task.FamilyTypes : null);
            } catch (Exception ex)
            {
                Error(ex);
                return null;
            }
        }

        public void OnFamilyTypeSelected(string id, string familyType)
        {
            SelectionTask task;
            // Completion happens only when removal succeeds, so for each id at most one caller can
            // complete the task.
            if (Tasks.Value.TryRemove(id, out task))
            {
                task.Complete(familyType);
            }
        }

        public Task<string> SelectFamilyType(string family, string[] familyTypes)
        {
            try
            {
                SelectionTask task = new SelectionTask()
                {
                    FamilyName = family,
                    FamilyTypes = familyTypes
                };
                // TryAdd fails only on a duplicate id; in that case the caller gets a completed
                // task with a null result, and no dialog is started.
                return Tasks.Value.TryAdd(task.Id, task) ? task.Start() : Task.FromResult<string>(null);
            } catch (Exception ex)
            {
                Error(ex);
                return Task.FromResult<string>(null);
            }
        }
    }
}
