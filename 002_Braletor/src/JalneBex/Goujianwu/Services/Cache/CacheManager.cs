/*
 * Caches service responses in memory for request types that opt in, behind one shared instance. At
 * construction it scans the executing assembly for non-abstract RequestData types whose
 * RequestDataAttribute has UsingCache set, and only those exact types are cached. Writes are
 * queued and drained by a background task into per-type hash sets, where a request equal to an
 * existing entry refreshes that entry. Reads find an equal request and reject entries older than
 * the sweeper's LifeSpan. A CacheSweeper started in the constructor removes stale entries on its
 * own timer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Braletor.JalneBex.Goujianwu.Services.Request.Common;
using Braletor.JalneBex.Goujianwu.Tools.Debug;
using Braletor.JalneBex.Goujianwu.Tools.Logger;

namespace Braletor.JalneBex.Goujianwu.Services.Cache
{
    internal class CacheManager
    {
        /// <summary>
        /// Held inside the per-type set lock while the drain looks up and then adds or refreshes an
        /// entry, so the lookup and the change act as one step.
        /// </summary>
        private readonly object _updateLocker = new object();
        private ILog Logger { get; } = LogManager.Manager.GetLogger<CacheManager>();
        /// <summary>
        /// The single instance; first access runs the type scan and starts the sweeper timer.
        /// </summary>
        internal static CacheManager Manager { get; } = new CacheManager();
        private ConcurrentQueue<RequestCache> CacheQueue { get; } = new ConcurrentQueue<RequestCache>();
        private IList<Type> CachingTypes { get; } = new List<Type>();

        private CacheManager()
        {
            Caches = new ConcurrentDictionary<Type, HashSet<RequestCache>>();
            InitializeCachingTypes();
            // Sweeps every 10,000 ms and drops entries at least 180,000 ms old; GetCachedResult
            // uses the same LifeSpan, so a 3-minute-old entry is a miss even before it is swept.
            Sweeper = new CacheSweeper(10 * 1000, 180 * 1000)
            {
                SweepAction = cache =>
                {
                    // Runs on the timer thread, so it takes the same set lock that the drain task
                    // and readers use before removing.
                    var caches = GetCaches(cache.Request.GetType());
                    if (caches == null)
                        return;
                    lock (caches)
                    {
                        if (!caches.Contains(cache))
                            return;
                        caches.Remove(cache);
                    }
                },
                GetCaches =
                    () => Caches.Values.SelectMany(caches => caches).ToList()
            };
            Sweeper.Start();
        }

        private CacheSweeper Sweeper { get; }

        private bool IsCaching { get; set; }
        private IDictionary<Type, HashSet<RequestCache>> Caches { get; }

        /// <summary>
        /// Only attributes declared on the type itself count, because of the false argument to
        /// GetCustomAttributes; one attribute with UsingCache true is enough.
        /// </summary>
        private void InitializeCachingTypes()
        {
            var baseClass = typeof(RequestData);
            var attributeType = typeof(RequestDataAttribute);
            CachingTypes.Clear();
            Assembly.GetExecutingAssembly().GetTypes()
                .Where(type => !type.IsAbstract)
                .Where(type => baseClass.IsAssignableFrom(type))
                .Where(type => type.GetCustomAttributes(attributeType, false).Cast<RequestDataAttribute>().Any(attr=> attr.UsingCache))
                .ToList().ForEach(type =>
                {
                    CachingTypes.Add(type);
                });
        }

        /// <summary>
        /// Creates an empty set on a type's first use; if another thread adds one first, TryAdd
        /// fails and the indexer returns the existing set.
        /// </summary>
        private HashSet<RequestCache> GetCaches(Type type)
        {
            if (!Caches.ContainsKey(type))
                ((ConcurrentDictionary<Type, HashSet<RequestCache>>) Caches).TryAdd(type, new HashSet<RequestCache>());
            return Caches[type];
        }

        /// <summary>
        /// Requests of non-caching types are ignored. A drain starts only when none is running;
        /// otherwise the entry just waits in the queue.
        /// </summary>
        internal void AddOrUpdate(RequestData request, object data)
        {
            if (!IsValidCachingRequest(request))
                return;
            var cache = new RequestCache(request, data);
            CacheQueue.Enqueue(cache);
            if (!IsCaching)
                CacheFromQueue();
        }

        private void CacheFromQueue()
        {
            // Set before the task starts, so calls to AddOrUpdate made meanwhile only enqueue; the
            // continuation clears it once the loop has emptied the queue.
            IsCaching = true;
            Task.Factory.StartNew(q =>
            {
                var queue = q as ConcurrentQueue<RequestCache>;
                if (queue == null)
                    return;
                while (!CacheQueue.IsEmpty)
                    if (CacheQueue.TryDequeue(out var cache))
                    {
                        var caches = GetCaches(cache.Request.GetType());
                        if (caches == null)
                            continue;
                        lock (caches)
                        {
                            lock (_updateLocker)
                            {
                                // An equal request already cached gets its data replaced and its
                                // age reset; otherwise the new entry is added, and continue skips
                                // the refresh.
                                var tmp = GetCache(cache.Request);
                                if (tmp == null)
                                {
                                    caches.Add(cache);
                                    continue;
                                }
                                tmp.Refresh(cache.Data);
                            }
                        }
                    }
            }, CacheQueue).ContinueWith(t => IsCaching = false);
        }

        /// <summary>
        /// Returns default(T) for non-caching types, misses and expired entries; expired entries
        /// stay until swept. The cast throws if the stored data is not a T.
        /// </summary>
        internal T GetCachedResult<T>(RequestData request)
        {
            if (!IsValidCachingRequest(request))
                return default(T);
            var cache = GetCache(request);
            if (cache == null)
                return default(T);
            if (!cache.IsValid(Sweeper.LifeSpan))
                return default(T);
            return (T) cache.Data;
        }

        private bool IsValidCachingRequest(RequestData request)
        {
            var type = request.GetType();
            // The match is on the exact runtime type, so a subclass is cached only if it is listed
            // itself.
            return CachingTypes.Contains(type);
        }

        private RequestCache GetCache(RequestData request)
        {
            var caches = GetCaches(request.GetType());
            if (caches == null)
                return null;
            // Linear scan comparing requests with Equals.
            lock (caches)
                return caches.FirstOrDefault(cache => cache.Request.Equals(request));
        }

        /// <summary>
        /// The probe entry carries null data, but RequestCache equality and hashing use only the
        /// request, so it matches the stored entry for an equal request; returns whether one was
        /// removed.
        /// </summary>
        internal bool RemoveCache(RequestData request)
        {
            var caches = GetCaches(request.GetType());
            if (caches == null)
                return true;
            lock (caches)
                return caches.Remove(new RequestCache(request, null));
        }
    }
}
