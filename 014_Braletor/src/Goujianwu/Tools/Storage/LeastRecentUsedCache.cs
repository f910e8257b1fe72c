/*
 * Maps each key to the task that produces its value. A linked list orders entries from most to
 * least recently used, and a dictionary maps each key to its list node for direct lookup; both
 * change only under one lock. A hit moves the node to the front. A miss starts the factory, adds
 * its task at the front, and evicts the last node once the count exceeds Capacity. A faulted task
 * later removes its own node through Remove.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Tools.Storage
{
    /// <summary>
    /// Holds at most <c>capacity</c> values and drops the one used longest ago. The factory runs on
    /// a thread-pool thread; a value whose making failed is dropped, so the next call tries again.
    /// </summary>
    public class LeastRecentUsedCache<TKey, TValue> : ICache<TKey, TValue>
    {
        private readonly object _locker = new object();
        private readonly LinkedList<KeyValuePair<TKey, Task<TValue>>> _entries = new LinkedList<KeyValuePair<TKey, Task<TValue>>>();
        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, Task<TValue>>>> _nodes =
            new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, Task<TValue>>>>();

        public LeastRecentUsedCache(int capacity)
        {
            Capacity = capacity;
        }

        private int Capacity { get; }

        public Task<TValue> GetOrSet(TKey key, Func<TKey, TValue> factory)
        {
            lock (_locker)
            {
                if (_nodes.TryGetValue(key, out var node))
                {
                    _entries.Remove(node);
                    _entries.AddFirst(node);
                    return node.Value.Value;
                }

                // The factory runs outside the lock, so a slow factory does not block other
                // callers.
                var task = Task.Run(() => factory(key));
                node = _entries.AddFirst(new KeyValuePair<TKey, Task<TValue>>(key, task));
                _nodes[key] = node;
                // For example, with Capacity 2 holding B,A (newest first), adding C gives C,B,A,
                // and A is dropped; an evicted task keeps running for whoever already holds it.
                if (_entries.Count > Capacity)
                {
                    _nodes.Remove(_entries.Last.Value.Key);
                    _entries.RemoveLast();
                }
                task.ContinueWith(t => Remove(node), TaskContinuationOptions.OnlyOnFaulted);
                return task;
            }
        }

        private void Remove(LinkedListNode<KeyValuePair<TKey, Task<TValue>>> node)
        {
            lock (_locker)
            {
                // A null List means the node was already evicted, so a late failure cannot remove
                // a newer entry stored under the same key.
                if (node.List != null)
                {
                    _entries.Remove(node);
                    _nodes.Remove(node.Value.Key);
                }
            }
        }
    }
}
