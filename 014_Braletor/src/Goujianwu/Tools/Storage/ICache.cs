using System;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Tools.Storage
{
    /// <summary>
    /// Keyed cache of values that take time to make, such as downloaded images.
    /// </summary>
    public interface ICache<TKey, TValue>
    {
        /// <summary>
        /// The cached value of the key, else the value the factory makes for it. Callers asking for
        /// the same key while it is being made share the one task.
        /// </summary>
        Task<TValue> GetOrSet(TKey key, Func<TKey, TValue> factory);
    }
}
