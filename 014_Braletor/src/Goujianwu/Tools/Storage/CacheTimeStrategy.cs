using System;

namespace Braletor.Goujianwu.Tools.Storage
{
    /// <summary>
    /// Uses a cached copy while it is younger than <see cref="CacheTime"/>; never when
    /// <see cref="EnableCache"/> is off.
    /// </summary>
    public class CacheTimeStrategy<T> : ICacheStrategy<T> where T : new()
    {
        public bool EnableCache { get; set; }

        public TimeSpan CacheTime { get; set; }

        public bool ValidateCache(StorageCache<T> cache)
        {
            return EnableCache && cache != null && DateTime.Now - cache.Time <= CacheTime;
        }
    }
}
