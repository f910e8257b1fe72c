/*
 * Holds one FIFO queue of IRevitTask items for each task type, created on first use, so callers
 * can enqueue, dequeue or clear tasks of a given type on their own.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.RalreNix.Services
{
    internal class FamilyTaskService : LogObject, IFamilyTaskService
    {
        private ConcurrentDictionary<System.Type, Queue<IRevitTask>> _tasks;

        private ConcurrentDictionary<System.Type, Queue<IRevitTask>> Tasks =>
            _tasks ?? (_tasks = new ConcurrentDictionary<System.Type, Queue<IRevitTask>>());

        public void AddTask<T>(T data) where T : class, IRevitTask
        {
            GetTaskQueue(typeof(T)).Enqueue(data);
        }

        public void ClearTasks<T>() where T : class, IRevitTask
        {
            GetTaskQueue(typeof(T)).Clear();
        }

        /// <summary>
        /// Returns the oldest queued task of type T and removes it, or null when the queue is
        /// empty.
        /// </summary>
        public T GetTask<T>()
            where T : class, IRevitTask
        {
            var q = GetTaskQueue(typeof(T));
            return q.Count > 0 ? q.Dequeue() as T : null;
        }

        private Queue<IRevitTask> GetTaskQueue(System.Type type)
        {
            // GetOrAdd creates an empty queue the first time a type is seen, so add, get and clear
            // never hit a missing key.
            return Tasks.GetOrAdd(type, t => new Queue<IRevitTask>());
        }
    }
}
