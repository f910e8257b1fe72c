/*
 * Reads and writes one object of type T to a JSON file at a fixed path, using the default
 * camelCase serializer. A lock keeps reads and writes on the same instance from interleaving. The
 * last value read or stored is kept in memory, and an optional cache strategy decides whether Read
 * may return it without touching the disk. Without a strategy, every read goes to the file.
 */
using System;
using System.IO;
using System.Text;
using Braletor.Goujianwu.Tools.Serialization;

namespace Braletor.Goujianwu.Tools.Storage
{
    /// <summary>
    /// Keeps one object as a JSON file. A missing, empty or unreadable file reads as default(T),
    /// that is null for the classes stored here. Storing creates the folder when needed.
    /// </summary>
    public class JsonFileStorage<T> : IStorage<T> where T : new()
    {
        private readonly object _locker = new object();
        private StorageCache<T> _cache;

        public JsonFileStorage(string path, ICacheStrategy<T> cacheStrategy = null)
        {
            Path = path;
            CacheStrategy = cacheStrategy;
        }

        private string Path { get; }

        private ICacheStrategy<T> CacheStrategy { get; }

        public T Read()
        {
            lock (_locker)
            {
                // Store also refreshes _cache, so with a strategy in place a read right after a
                // store returns the stored object without deserializing.
                if (CacheStrategy != null && CacheStrategy.ValidateCache(_cache))
                {
                    return _cache.Data;
                }
                if (!File.Exists(Path))
                {
                    return default(T);
                }
                try
                {
                    var data = JsonSerializer.GetSerializer().Deserialize<T>(File.ReadAllText(Path, Encoding.UTF8));
                    _cache = new StorageCache<T>(data);
                    return data;
                }
                catch (Exception)
                {
                    // Any read or parse failure yields default(T) and leaves the previous _cache
                    // untouched.
                    return default(T);
                }
            }
        }

        public void Store(T t)
        {
            lock (_locker)
            {
                var folder = System.IO.Path.GetDirectoryName(Path);
                // A bare file name has no folder part, so no directory is created for it.
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                File.WriteAllText(Path, JsonSerializer.GetSerializer().Serialize(t), Encoding.UTF8);
                _cache = new StorageCache<T>(t);
            }
        }
    }
}
