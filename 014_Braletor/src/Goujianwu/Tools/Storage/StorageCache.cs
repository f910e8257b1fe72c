using System;

namespace Braletor.Goujianwu.Tools.Storage
{
    /// <summary>
    /// An in-memory copy of stored data and the time it was read or written.
    /// </summary>
    public class StorageCache<T> where T : new()
    {
        public StorageCache(T data)
        {
            Data = data;
            Time = DateTime.Now;
        }

        public T Data { get; }

        public DateTime Time { get; }
    }
}
